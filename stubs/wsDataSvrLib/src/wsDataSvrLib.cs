// Stand-in for the data server's interop assembly (wsDataSvrLib): the interfaces of its user
// object, with only the members that the credential API (008) and the authentication manager
// (010) call. The data server stand-in in stubs/DataServer implements them.
using System.Runtime.InteropServices;

namespace wsDataSvrLib
{
    /// <summary>
    /// A user's vault: loaded by name, authorized by password and fingerprint, and holding recall
    /// forms; changes are written by Commit.
    /// </summary>
    [ComImport, Guid("8C48C522-40B3-4E0A-B1B4-F15DD4687D4D"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IWSUser2
    {
        void LoadCurrent();
        void LoadByName([MarshalAs(UnmanagedType.BStr)] string domain, [MarshalAs(UnmanagedType.BStr)] string user);
        [return: MarshalAs(UnmanagedType.Interface)]
        IWSRecallForm GetRecallForm([MarshalAs(UnmanagedType.BStr)] string uri);
        [return: MarshalAs(UnmanagedType.Interface)]
        IEnumString EnumRecallForms();
        void DelRecallForm([MarshalAs(UnmanagedType.BStr)] string uri);
        void Commit();
        void RemoveUser();
        bool IsAuthTimeExpired();
        uint IsVaultKeyValid();
        void LockVault();
        bool IsBioTemplateEnrolled([MarshalAs(UnmanagedType.BStr)] string type, uint index);
        void AuthorizeByPass([MarshalAs(UnmanagedType.BStr)] string password);
        void AuthorizeByBio([MarshalAs(UnmanagedType.BStr)] string type, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] byte[] data);
        void AuthorizeByPassAndBio([MarshalAs(UnmanagedType.BStr)] string password, [MarshalAs(UnmanagedType.BStr)] string type, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] byte[] data);
        void ChangeVaultPassword([MarshalAs(UnmanagedType.BStr)] string newPassword, [MarshalAs(UnmanagedType.BStr)] string oldPassword);
    }

    /// <summary>
    /// The credentials kept for one application (its uri), by key id.
    /// </summary>
    [ComImport, Guid("2F6E3E1A-7C55-4D5B-9C1E-3A2B6F0D9E41"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IWSRecallForm
    {
        string Title { [param: MarshalAs(UnmanagedType.BStr)] set; }
        string Uri { [return: MarshalAs(UnmanagedType.BStr)] get; }
        [return: MarshalAs(UnmanagedType.Interface)]
        IWSRecallFormId GetId([MarshalAs(UnmanagedType.BStr)] string keyId);
        void DelId([MarshalAs(UnmanagedType.BStr)] string keyId);
        [return: MarshalAs(UnmanagedType.Interface)]
        IEnumString EnumIds();
    }

    /// <summary>
    /// One key id of a form: a display name and its named fields.
    /// </summary>
    [ComImport, Guid("6A0C74C5-9BE6-4243-A4B0-354C53824DD4"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IWSRecallFormId
    {
        string Name { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }
        bool IsFieldStored([MarshalAs(UnmanagedType.BStr)] string name);
        void SetField([MarshalAs(UnmanagedType.BStr)] string name, [MarshalAs(UnmanagedType.BStr)] string value);
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetField([MarshalAs(UnmanagedType.BStr)] string name);
    }

    /// <summary>
    /// Enumerates names one call at a time; fetched is 0 at the end.
    /// </summary>
    [ComImport, Guid("00000101-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumString
    {
        void RemoteNext(uint celt, [MarshalAs(UnmanagedType.BStr)] out string rgelt, out uint pceltFetched);
    }
}
