// Stand-in for the suite's administration tool (utiladmin.exe), which AMUserProfile and
// AMPwdCache start on a page ("-page ManageUsers", "-page ManagePwds"): it prints the page.
using System;

public static class UtilAdmin
{
    public static int Main(string[] args)
    {
        int page = Array.IndexOf(args, "-page");
        Console.WriteLine("utiladmin: page " + (page >= 0 && page + 1 < args.Length ? args[page + 1] : "(none)"));
        return 0;
    }
}
