// Stand-in for the suite's fingerprint enrollment tool (UtilEnroll.exe). There is no sensor here:
// it stores a new random template, as the real tool would store the sensor's, for the current
// user in the data server's store, at the first free finger index (1 to 10).
using System;
using System.Linq;
using System.Security.Cryptography;
using DataServer;
using Wave.Authentication.Common.Data;

public static class UtilEnroll
{
    public static int Main(string[] args)
    {
        Store.CurrentUser(out string domainName, out string userName);
        ellocal_db db = Store.Load();
        domainType domain = Store.Domain(db, domainName, true);
        userType user = Store.User(domain, userName);
        if (user == null)
        {
            domain.users = Store.Add(domain.users, user = new userType { name = userName });
        }
        user.bio = user.bio ?? new bioType();
        user.bio.enroll = user.bio.enroll ?? new enrollType { type = "AT" };
        templateType[] templates = user.bio.enroll.template ?? new templateType[0];
        int index = Enumerable.Range(1, 10).FirstOrDefault(i => !templates.Any(t => t.id == i.ToString()));
        if (index == 0)
        {
            Console.WriteLine("UtilEnroll: all ten fingers are enrolled");
            return 1;
        }
        byte[] data = new byte[32];
        using (RandomNumberGenerator random = RandomNumberGenerator.Create())
        {
            random.GetBytes(data);
        }
        user.bio.enroll.template = Store.Add(templates, new templateType { id = index.ToString(), value = Convert.ToBase64String(data) });
        Store.Save(db);
        Console.WriteLine("UtilEnroll: finger " + index + " enrolled for " + domainName + "\\" + userName);
        return 0;
    }
}
