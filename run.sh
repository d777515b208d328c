#!/bin/bash
# The project's commands (see README.md):
#   sudo bash run.sh setup      Mono, Xvfb, the Windows-named user, the suite's tools in place
#   bash run.sh build           build every part and the stand-ins in stubs/
#   bash run.sh test            build and run all tests
#   bash run.sh start Class Method [arguments]   the example host, as a COM client would call
# test and start run as the user WORKGROUP\user1, with the stand-ins of stubs/ and their settings.
set -e
cd "$(dirname "$0")"
ROOT=$PWD
RUN_AS='WORKGROUP\user1'
STATE=${SECURITY_STATE:-$ROOT/.state}

setup() {
    command -v mono >/dev/null && command -v xvfb-run >/dev/null && command -v xauth >/dev/null ||
        { apt-get update && apt-get install -y mono-devel xvfb xauth; }
    # A Unix user with a Windows-style name reads DOMAIN\user as on Windows; group root makes it
    # an administrator. Its HOME must not hold a backslash.
    id "$RUN_AS" >/dev/null 2>&1 || useradd --badname -m -d /home/user1 -G root "$RUN_AS"
    # The admin classes start ProgramFiles + "\Northwind Labs\Authentication Manager\...", and
    # ProgramFiles is "" here: the tools' folder is stubs/bin.
    mkdir -p "/Northwind Labs"
    ln -sfn "$ROOT/stubs/bin" "/Northwind Labs/Authentication Manager"
    # The registry, event log and data server store of test and start runs, and the Winlogon key
    # that Windows itself has.
    mkdir -p "$STATE/home" "$STATE/eventlog" "$STATE/registry/LocalMachine/software/microsoft/windows nt/currentversion/winlogon"
    chown -R "$RUN_AS" "$ROOT" "$STATE"
}

# test and start run as the user, with the stand-ins' settings, on DISPLAY or else under Xvfb.
if [ "$1" = test ] || [ "$1" = start ]; then
    if [ "$(id -u)" = 0 ]; then
        setup
        exec runuser -u "$RUN_AS" -- env HOME="$STATE/home" DISPLAY="$DISPLAY" bash "$ROOT/run.sh" "$@"
    fi
    export LD_LIBRARY_PATH="$ROOT/stubs/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
    export MONO_REGISTRY_PATH="$STATE/registry" MONO_EVENTLOG_TYPE="local:$STATE/eventlog"
    export DATASERVER_STORE="${DATASERVER_STORE:-$STATE/el-local_db.xml}"
    # The tools start from a backslash path, so Mono looks for their assemblies in stubs/bin here.
    export MONO_PATH="$ROOT/stubs/bin"
fi
on_display() {
    if [ -n "$DISPLAY" ]; then "$@"; else xvfb-run -a "$@"; fi
}

case "$1" in
    setup) setup ;;
    build) dotnet build Security.slnx ;;
    test) shift; on_display dotnet test tests/Security.Tests/Security.Tests.csproj "$@" ;;
    start) shift; dotnet build example/Example.csproj -v q -nologo >/dev/null
           on_display mono example/bin/Example.exe "$@" ;;
    *) sed -n 2,8p "$0"; exit 2 ;;
esac
