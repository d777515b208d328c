// Stand-in for the data server's user object (CLSID 1472B8C1-C49D-4717-852B-57FE349DCB5F): a
// small working vault over the el-local_db file of Store. Changes stay in memory until Commit.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Wave.Authentication.Common.Data;
using wsDataSvrLib;

namespace DataServer
{
    [ComVisible(true), Guid("1472B8C1-C49D-4717-852B-57FE349DCB5F"), ClassInterface(ClassInterfaceType.None)]
    public class WSUser : IWSUser2
    {
        public const int SEC_E_ACCESSDENIED = unchecked((int)0x8009030C);
        public const int ERROR_NOT_AUTHENTICATED = unchecked((int)0x800704DC);
        public const int E_FAIL = unchecked((int)0x80004005);
        public const int ERROR_NOT_FOUND = unchecked((int)0x80070490);

        private string domainName;
        internal userType user;
        private bool removed;
        private bool authorized;

        public void LoadCurrent()
        {
            Store.CurrentUser(out domainName, out string name);
            Load(name);
        }

        public void LoadByName(string domain, string user)
        {
            if (string.IsNullOrEmpty(user))
            {
                LoadCurrent();
                return;
            }
            domainName = domain ?? "";
            Load(user);
        }

        private void Load(string name)
        {
            user = Store.User(Store.Domain(Store.Load(), domainName, false), name) ?? new userType { name = name };
            removed = false;
        }

        public IWSRecallForm GetRecallForm(string uri)
        {
            return new WSRecallForm(this, uri);
        }

        public IEnumString EnumRecallForms()
        {
            return new WSEnumString(Forms.Select(f => f.uri));
        }

        public void DelRecallForm(string uri)
        {
            if (user.recall != null)
            {
                user.recall.form = Forms.Where(f => !Store.Same(f.uri, uri)).ToArray();
            }
        }

        internal formType[] Forms
        {
            get { return user.recall == null || user.recall.form == null ? new formType[0] : user.recall.form; }
        }

        internal formType Form(string uri, bool create)
        {
            formType form = Forms.FirstOrDefault(f => Store.Same(f.uri, uri));
            if (form == null && create)
            {
                form = new formType { uri = uri };
                user.recall = user.recall ?? new recallType { enable = "1" };
                user.recall.form = Store.Add(user.recall.form, form);
            }
            return form;
        }

        /// <summary>
        /// Writes this user into the store as it is in memory, or takes it out after RemoveUser.
        /// </summary>
        public void Commit()
        {
            ellocal_db db = Store.Load();
            domainType domain = Store.Domain(db, domainName, true);
            domain.users = (domain.users ?? new userType[0]).Where(u => !Store.Same(u.name, user.name)).ToArray();
            if (!removed)
            {
                domain.users = Store.Add(domain.users, user);
            }
            removed = false;
            Store.Save(db);
        }

        public void RemoveUser()
        {
            user = new userType { name = user.name };
            removed = true;
        }

        public bool IsAuthTimeExpired()
        {
            return !authorized;
        }

        /// <summary>
        /// 0 when the user has a committed vault, with a password.
        /// </summary>
        public uint IsVaultKeyValid()
        {
            userType stored = Store.User(Store.Domain(Store.Load(), domainName, false), user.name);
            return stored != null && !string.IsNullOrEmpty(stored.password) ? 0u : 1u;
        }

        public void LockVault()
        {
            authorized = false;
        }

        public bool IsBioTemplateEnrolled(string type, uint index)
        {
            return Templates(type).Any(t => t.id == index.ToString());
        }

        private templateType[] Templates(string type)
        {
            enrollType enroll = user.bio == null ? null : user.bio.enroll;
            return enroll == null || enroll.template == null || enroll.type != type ? new templateType[0] : enroll.template;
        }

        public void AuthorizeByPass(string password)
        {
            CheckPassword(password);
            authorized = true;
        }

        public void AuthorizeByBio(string type, byte[] data)
        {
            CheckBio(type, data);
            if (string.IsNullOrEmpty(user.password))
            {
                throw new COMException("The vault has no password yet", ERROR_NOT_AUTHENTICATED);
            }
            authorized = true;
        }

        public void AuthorizeByPassAndBio(string password, string type, byte[] data)
        {
            CheckBio(type, data);
            AuthorizeByPass(password);
        }

        /// <summary>
        /// Sets the new password only when the old one is right; the change is stored at once.
        /// </summary>
        public void ChangeVaultPassword(string newPassword, string oldPassword)
        {
            CheckPassword(oldPassword);
            if (string.IsNullOrEmpty(newPassword))
            {
                throw new COMException("The new password is empty", SEC_E_ACCESSDENIED);
            }
            user.password = Hash(newPassword);
            ellocal_db db = Store.Load();
            userType stored = Store.User(Store.Domain(db, domainName, false), user.name);
            if (stored != null)
            {
                stored.password = user.password;
                Store.Save(db);
            }
        }

        /// <summary>
        /// An empty password is refused; a user with no password yet takes the first one given.
        /// </summary>
        private void CheckPassword(string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                throw new COMException("An empty password is refused", SEC_E_ACCESSDENIED);
            }
            if (string.IsNullOrEmpty(user.password))
            {
                user.password = Hash(password);
            }
            else if (user.password != Hash(password))
            {
                throw new COMException("Wrong password", E_FAIL);
            }
        }

        private void CheckBio(string type, byte[] data)
        {
            string value = data == null ? null : Convert.ToBase64String(data);
            if (!Templates(type).Any(t => t.value == value))
            {
                throw new COMException("The fingerprint does not match", E_FAIL);
            }
        }

        private static string Hash(string password)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(password)));
            }
        }
    }

    /// <summary>
    /// A handle on one form by uri: reads of a form not yet stored give nothing, writes create it.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class WSRecallForm : IWSRecallForm
    {
        private readonly WSUser owner;
        private readonly string uri;

        public WSRecallForm(WSUser owner, string uri)
        {
            this.owner = owner;
            this.uri = uri;
        }

        internal formType Form(bool create)
        {
            return owner.Form(uri, create);
        }

        public string Title
        {
            set { Form(true).title = value; }
        }

        public string Uri
        {
            get { return uri; }
        }

        public IWSRecallFormId GetId(string keyId)
        {
            return new WSRecallFormId(this, keyId);
        }

        public void DelId(string keyId)
        {
            formType form = Form(false);
            if (form != null && form.id != null)
            {
                form.id = form.id.Where(i => i.name != keyId).ToArray();
            }
        }

        public IEnumString EnumIds()
        {
            formType form = Form(false);
            return new WSEnumString(form == null || form.id == null ? new string[0] : form.id.Select(i => i.name));
        }
    }

    /// <summary>
    /// A handle on one key id of a form; its display name is kept in the id's submit attribute.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class WSRecallFormId : IWSRecallFormId
    {
        private readonly WSRecallForm form;
        private readonly string keyId;

        public WSRecallFormId(WSRecallForm form, string keyId)
        {
            this.form = form;
            this.keyId = keyId;
        }

        private idType Id(bool create)
        {
            formType owner = form.Form(create);
            idType id = owner == null || owner.id == null ? null : owner.id.FirstOrDefault(i => i.name == keyId);
            if (id == null && create)
            {
                id = new idType { name = keyId };
                owner.id = Store.Add(owner.id, id);
            }
            return id;
        }

        private fieldType Field(string name)
        {
            idType id = Id(false);
            return id == null || id.field == null ? null : id.field.FirstOrDefault(f => f.name == name);
        }

        public string Name
        {
            get { idType id = Id(false); return id == null ? null : id.submit; }
            set { Id(true).submit = value; }
        }

        public bool IsFieldStored(string name)
        {
            return Field(name) != null;
        }

        public void SetField(string name, string value)
        {
            fieldType field = Field(name);
            if (field == null)
            {
                idType id = Id(true);
                id.field = Store.Add(id.field, field = new fieldType { name = name });
            }
            field.value = value;
        }

        public string GetField(string name)
        {
            fieldType field = Field(name);
            if (field == null)
            {
                throw new COMException("The field is not stored", WSUser.ERROR_NOT_FOUND);
            }
            return field.value;
        }
    }

    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class WSEnumString : IEnumString
    {
        private readonly string[] names;
        private int next;

        public WSEnumString(System.Collections.Generic.IEnumerable<string> names)
        {
            this.names = names.ToArray();
        }

        /// <summary>
        /// This stub hands back at most one string per call, whatever celt asks for, and reports no
        /// end-of-list result beyond a null string and a count of 0. The COM IEnumString enumerator
        /// instead fetches up to celt items per call, and gives S_FALSE when it returns fewer than
        /// that.
        /// </summary>
        public void RemoteNext(uint celt, out string rgelt, out uint pceltFetched)
        {
            rgelt = next < names.Length ? names[next++] : null;
            pceltFetched = rgelt == null ? 0u : 1u;
        }
    }
}
