/*
 * Exposes static methods named after the TSS service-provider calls. They take object handles as
 * uint, byte counts and raw pointers, and they report a uint status. Nothing is stored between
 * calls, so no call order is needed, and no handle one method hands out can reach another. A
 * caller that reads *phContext or *prgbRespData after a 0 status sees its own starting value. The
 * only non-zero status is TSS_E_FAIL from signature verification.
 */
using System.Runtime.CompilerServices;
using System.Security;
using tdTSS_BOOL = System.UInt32;
using tdTSS_MIGRATIONSCHEME = System.UInt16;


/// <summary>
/// Every method in this class but Tspi_Hash_VerifySignature ignores its arguments and returns 0,
/// so callers see success. No handle, length or pointer is ever written, and no pointer is read.
/// </summary>
class Module
{
    /// <summary>
    /// TSS_E_FAIL from the service provider layer (TSS_LAYER_TSP 0x3000 | 0x002).
    /// </summary>
    private const uint TSS_E_FAIL = 0x3002;

    /// <summary>
    /// The value in ulAttrib is dropped, so a later Tspi_GetAttribData gets nothing back from it.
    /// </summary>
    public static uint Tspi_SetAttribUint32(uint hObject, uint attribFlag, uint subFlag, uint ulAttrib)
    {
        return 0;
    }
    public static unsafe uint Tspi_SetAttribData(uint hObject, uint attribFlag, uint subFlag, uint ulAttribDataSize, byte* rgbAttribData)
    {
        return 0;
    }

    /// <summary>
    /// Both out pointers keep the caller's prior values after a 0 return, so initialize them before
    /// reading.
    /// </summary>
    public static unsafe uint Tspi_GetAttribData(uint hObject, uint attribFlag, uint subFlag, uint* pulAttribDataSize, byte** prgbAttribData)
    {
        return 0;
    }

    public static uint Tspi_ChangeAuth(uint hObjectToChange, uint hParentObject, uint hNewPolicy)
    {
        return 0;
    }

    public static unsafe uint Tspi_GetPolicyObject(uint hObject, uint policyType, uint* phPolicy)
    {
        return 0;
    }

    /// <summary>
    /// *phContext is not set. A caller that starts it at 0 then passes 0 as hContext to each later
    /// Tspi_Context_ method, and each of them accepts it.
    /// </summary>
    public static unsafe uint Tspi_Context_Create(uint* phContext)
    {
        return 0;
    }

    public static uint Tspi_Context_Close(uint hContext)
    {
        return 0;
    }
    public static unsafe uint Tspi_Context_Connect(uint hContext, ushort* wszDestination)
    {
        return 0;
    }
    /// <summary>
    /// No method here allocates output memory, so there is nothing of this class's to free. A
    /// buffer the caller allocated stays owned by the caller.
    /// </summary>
    public static unsafe uint Tspi_Context_FreeMemory(uint hContext, byte* rgbMemory)
    {
        return 0;
    }

    public static unsafe uint Tspi_Context_CreateObject(uint hContext, uint objectType, uint initFlags,  uint* phObject)
    {
        return 0;
    }

    public static uint Tspi_Context_CloseObject(uint hContext, uint hObject)
    {
        return 0;
    }


    public static unsafe uint Tspi_Context_GetCapability(uint hContext, uint capArea, uint ulSubCapLength, byte* rgbSubCap,  uint* pulRespDataLength,  byte** prgbRespData)
    {
        return 0;
    }

    public static unsafe uint Tspi_Context_GetTpmObject(uint hContext, uint* phTPM)
    {
        return 0;
    }

    /// <summary>
    /// uuidData is not looked up and *phKey is unchanged, so a 0 status does not mean a loaded key
    /// handle exists.
    /// </summary>
    public static unsafe uint Tspi_Context_LoadKeyByUUID(uint hContext, uint persistentStorageType, tdTSS_UUID uuidData,  uint* phKey)
    {
        return 0;
    }

    public static uint Tspi_Context_RegisterKey(uint hContext, uint hKey, uint persistentStorageType, tdTSS_UUID uuidKey, uint persistentStorageTypeParent, tdTSS_UUID uuidParentKey)
    {
        return 0;
    }

    public static uint Tspi_Context_UnregisterKey(uint hContext,uint persistentStorageType,tdTSS_UUID uuidKey, uint hkey) 
    {
        return 0;
    }

    public static unsafe uint Tspi_Context_GetKeyByUUID(uint hContext, uint persistentStorageType, tdTSS_UUID uuidData,  uint* phKey)
    {
        return 0;
    }

    public static unsafe uint Tspi_Context_GetKeyByPublicInfo(uint hContext, uint persistentStorageType, uint algID, uint ulPublicInfoLength, byte* rgbPublicInfo, uint* phKey)
    {
        return 0;
    }


    /// <summary>
    /// The secret bytes are not read or kept, so no later call checks anything against them.
    /// </summary>
    public static unsafe uint Tspi_Policy_SetSecret(uint hPolicy, uint secretMode, uint ulSecretLength, byte* rgbSecret)
    {
        return 0;
    }
    public static uint Tspi_Policy_AssignToObject(uint hPolicy, uint hObject)
    {
        return 0;
    }

    public static unsafe uint Tspi_TPM_CreateEndorsementKey(uint hTPM, uint hKey, tdTSS_VALIDATION* pValidationData)
    {
        return 0;
    }

    public static unsafe uint Tspi_TPM_GetPubEndorsementKey(uint hTPM, int fOwnerAuthorized, uint* phEndorsementPubKey)
    {
        return 0;
    }

    public static uint Tspi_TPM_TakeOwnership(uint hTPM, uint hKeySRK, uint hEndorsementPubKey)
    {
        return 0;
    }

    public static uint Tspi_TPM_ClearOwner(uint hTPM, int fForcedClear)
    {
        return 0;
    }

    public static uint Tspi_TPM_SetStatus(uint hTPM, uint statusFlag, int fTpmState)
    {
        return 0;
    }

    public static unsafe uint Tspi_TPM_GetCapability(uint hTPM, uint capArea, uint ulSubCapLength, byte* rgbSubCap, uint* pulRespDataLength,  byte** prgbRespData)
    {
        return 0;
    }



    /// <summary>
    /// No random bytes are produced. *prgbRandomData is not set, whatever ulRandomDataLength asks
    /// for, including 0.
    /// </summary>
    public static unsafe uint Tspi_TPM_GetRandom(uint hTPM, uint ulRandomDataLength, byte** prgbRandomData)
    {
        return 0;
    }

    public static unsafe uint Tspi_TPM_StirRandom(uint hTPM, uint ulEntropyDataLength, byte* rgbEntropyData)
    {
        return 0;
    }

    /// <summary>
    /// migrationScheme uses the 16-bit tdTSS_MIGRATIONSCHEME alias. The ticket length and pointer
    /// stay unset, so feeding them to Tspi_Key_CreateMigrationBlob passes the caller's own values
    /// on.
    /// </summary>
    public static unsafe uint Tspi_TPM_AuthorizeMigrationTicket(uint hTPM, uint hMigrationKey, tdTSS_MIGRATIONSCHEME migrationScheme, uint* pulMigTicketLength, byte** prgbMigTicket)
    {
        return 0;
    }

    public static unsafe uint Tspi_TPM_Quote(uint hTPM, uint hIdentKey, uint hPcrComposite, tdTSS_VALIDATION* pValidationData)
    {
        return 0;
    }

    /// <summary>
    /// ulPcrIndex is not range-checked. An index of 1000 also returns 0, with no PCR value written.
    /// </summary>
    public static unsafe uint Tspi_TPM_PcrRead(uint hTPM, uint ulPcrIndex, uint* pulPcrValueLength, byte** prgbPcrValue)
    {
        return 0;
    }



    public static uint Tspi_Key_LoadKey(uint hKey, uint hUnwrappingKey)
    {
        return 0;
    }

    public static unsafe uint Tspi_Key_GetPubKey(uint hKey, uint* pulPubKeyLength, byte** prgbPubKey)
    {
        return 0;
    }

    public static unsafe uint Tspi_Key_CertifyKey(uint hKey, uint hCertifyingKey, tdTSS_VALIDATION* pValidationData)
    {
        return 0;
    }

    public static uint Tspi_Key_CreateKey(uint hKey, uint hWrappingKey, uint hPcrComposite)
    {
        return 0;
    }




    public static unsafe uint Tspi_Key_CreateMigrationBlob(uint hKeyToMigrate, uint hParentKey, uint ulMigTicketLength, byte* rgbMigTicket, uint* pulRandomLength, byte** prgbRandom, uint* pulMigrationBlobLength, byte** prgbMigrationBlob)
    {
        return 0;
    }
    public static unsafe uint Tspi_Key_ConvertMigrationBlob(uint hKeyToMigrate, uint hParentKey, uint ulRandomLength, byte* rgbRandom, uint ulMigrationBlobLength, byte* rgbMigrationBlob)
    {
        return 0;
    }

    /// <summary>
    /// Returns 0 without writing a signature, yet Tspi_Hash_VerifySignature rejects every
    /// signature. A sign-then-verify sequence on the same handles therefore fails at the verify
    /// step.
    /// </summary>
    public static unsafe uint Tspi_Hash_Sign(uint hHash, uint hKey, uint* pulSignatureLength, byte** prgbSignature)
    {
        return 0;
    }

    /// <summary>
    /// No hash or key is held here to check the signature against, so no signature passes: it
    /// returns TSS_E_FAIL whatever the signature holds.
    /// </summary>
    public static unsafe uint Tspi_Hash_VerifySignature(uint hHash, uint hKey, uint ulSignatureLength, byte* rgbSignature)
    {
        // A caller testing for 0 takes its failure path here and nowhere else in this class.
        return TSS_E_FAIL;
    }

    /// <summary>
    /// The hash value is not stored on hHash, so it cannot change the verify result.
    /// </summary>
    public static unsafe uint Tspi_Hash_SetHashValue(uint hHash, uint ulHashValueLength, byte* rgbHashValue)
    {
        return 0;
    }



    public static unsafe uint Tspi_Data_Bind(uint hEncData, uint hEncKey, uint ulDataLength, byte* rgbDataToBind)
    {
        return 0;
    }

    /// <summary>
    /// No output length or data is written, so data given to Tspi_Data_Bind does not come back from
    /// here.
    /// </summary>
    public static unsafe uint Tspi_Data_Unbind(uint hEncData, uint hKey, uint* pulUnboundDataLength, byte** prgbUnboundData)
    {
        return 0;
    }

    /// <summary>
    /// hPcrComposite is not consulted, so PCR choices made through Tspi_PcrComposite_SelectPcrIndex
    /// do not bind the sealed data.
    /// </summary>
    public static unsafe uint Tspi_Data_Seal(uint hEncData, uint hEncKey, uint ulDataLength,  byte* rgbDataToSeal, uint hPcrComposite)
    {
        return 0;
    }

    /// <summary>
    /// As with unbind, the caller's length and pointer come back unchanged, so sealed data is not
    /// returned.
    /// </summary>
    public static unsafe uint Tspi_Data_Unseal(uint hEncData, uint hKey, uint* pulUnsealedDataLength, byte** prgbUnsealedData)
    {
        return 0;
    }

    public static uint Tspi_PcrComposite_SelectPcrIndex(uint hPcrComposite, uint ulPcrIndex)
    {
        return 0;
    }

    public static unsafe uint Tspi_PcrComposite_SetPcrValue(uint hPcrComposite, uint ulPcrIndex, uint ulPcrValueLength, byte* rgbPcrValue)
    {
        return 0;
    }
}
