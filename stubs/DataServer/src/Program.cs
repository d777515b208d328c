// Stand-in for the data server's program: with /Service it registers itself as the service
// "DataSvr" the way this machine allows, as the service's key in the registry with its path.
using System;
using Microsoft.Win32;

namespace DataServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 1 && args[0].Equals("/Service", StringComparison.OrdinalIgnoreCase))
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Services\DataSvr"))
                {
                    key.SetValue("ImagePath", typeof(Program).Assembly.Location);
                }
                Console.WriteLine("DataSvr registered: " + typeof(Program).Assembly.Location);
                return 0;
            }
            Console.WriteLine("usage: DataServer.exe /Service");
            return 1;
        }
    }
}
