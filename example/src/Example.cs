// The example host: does what a program that loads these classes does, and no more. It creates
// the class named on its command line, calls the named method with the arguments typed after it
// and prints the result and any out values; for the installer it does installutil's part.
//   Example.exe AMCredential AddCredentialToStore secret mail "Mail login" password 0
//   Example.exe Installer /folder/holding/DataServer.exe
using System;
using System.Collections;
using System.Configuration.Install;
using System.Linq;
using System.Reflection;

public static class Example
{
    private static readonly Type[] Classes =
    {
        typeof(Wave.Authentication.AMInterface.AMCredential),
        typeof(Wave.Authentication.Admin.AMUserProfile),
        typeof(Wave.Authentication.Admin.AMPwdCache),
        typeof(Wave.Authentication.Admin.AMSecureLogin),
        typeof(Wave.Authentication.AuthenticationManager),
    };

    [STAThread]
    public static int Main(string[] args)
    {
        if (args.Length == 2 && args[0] == "Installer")
        {
            Wave.SecureStorage.Installer installer = new Wave.SecureStorage.Installer();
            installer.Context = new InstallContext(null, new[] { "TARGET=" + args[1] });
            Hashtable state = new Hashtable();
            installer.Install(state);
            installer.Commit(state);
            Console.WriteLine("installed and committed");
            return 0;
        }
        Type type = args.Length < 2 ? null : Classes.FirstOrDefault(c => c.Name == args[0]);
        MethodInfo method = type == null ? null : type.GetMethods().FirstOrDefault(m => m.Name == args[1]
            && m.GetParameters().Count(p => !p.IsOut) == args.Length - 2);
        if (method == null)
        {
            Console.WriteLine("usage: Example.exe {" + string.Join("|", Classes.Select(c => c.Name)) + "} Method [arguments]");
            Console.WriteLine("       Example.exe Installer TargetFolder");
            return 2;
        }
        object instance = Activator.CreateInstance(type);
        ParameterInfo[] parameters = method.GetParameters();
        object[] values = new object[parameters.Length];
        int next = 2;
        for (int i = 0; i < parameters.Length; i++)
        {
            Type kind = parameters[i].ParameterType.IsByRef ? parameters[i].ParameterType.GetElementType() : parameters[i].ParameterType;
            if (!parameters[i].IsOut)
            {
                values[i] = Convert(args[next++], kind);
            }
        }
        object result = method.Invoke(instance, values);
        Console.WriteLine("result: " + result);
        for (int i = 0; i < parameters.Length; i++)
        {
            if (parameters[i].ParameterType.IsByRef)
            {
                Console.WriteLine(parameters[i].Name + ": " + values[i]);
            }
        }
        return 0;
    }

    /// <summary>
    /// "null" is a null reference; a handle is a number; the rest as the parameter's type reads it.
    /// </summary>
    private static object Convert(string text, Type kind)
    {
        if (text == "null")
        {
            return null;
        }
        if (kind == typeof(IntPtr))
        {
            return new IntPtr(long.Parse(text));
        }
        return kind.IsEnum ? Enum.Parse(kind, text) : System.Convert.ChangeType(text, kind);
    }
}
