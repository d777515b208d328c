/*
 * Stand-in for ole32.dll on this machine, which has no COM. Mono loads it as libole32.so when
 * stubs/bin is on LD_LIBRARY_PATH. CoCreateInstance asks the managed activator beside this
 * library (Ole32Activator.dll) for the stand-in class whose [Guid] is the CLSID, then asks that
 * object for the requested interface. CoSetProxyBlanket succeeds: there is no remote proxy here.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <libgen.h>
#include <stdint.h>
#include <stdio.h>

typedef int32_t HRESULT;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;
typedef struct IUnknown IUnknown;
typedef struct {
    HRESULT (*QueryInterface)(IUnknown *self, const GUID *iid, void **ppv);
    uint32_t (*AddRef)(IUnknown *self);
    uint32_t (*Release)(IUnknown *self);
} IUnknownVtbl;
struct IUnknown { IUnknownVtbl *lpVtbl; };

/* Mono's embedding API, resolved from the running mono process. */
void *mono_domain_get(void);
void *mono_domain_assembly_open(void *domain, const char *name);
void *mono_assembly_get_image(void *assembly);
void *mono_class_from_name(void *image, const char *name_space, const char *name);
void *mono_class_get_method_from_name(void *klass, const char *name, int param_count);
void *mono_string_new(void *domain, const char *text);
void *mono_runtime_invoke(void *method, void *obj, void **params, void **exc);
void *mono_object_unbox(void *obj);

#define REGDB_E_CLASSNOTREG ((HRESULT)0x80040154)

HRESULT CoCreateInstance(const GUID *clsid, IUnknown *outer, uint32_t context, const GUID *iid, void **ppv)
{
    char folder[4096], path[4200], text[40];
    Dl_info info;
    void *domain, *assembly, *klass, *method, *result, *exc = NULL, *args[1];
    IUnknown *unknown;
    HRESULT hr;

    *ppv = NULL;
    if (!dladdr((void *)CoCreateInstance, &info))
        return REGDB_E_CLASSNOTREG;
    snprintf(folder, sizeof folder, "%s", info.dli_fname);
    snprintf(path, sizeof path, "%s/Ole32Activator.dll", dirname(folder));
    domain = mono_domain_get();
    assembly = mono_domain_assembly_open(domain, path);
    if (!assembly)
        return REGDB_E_CLASSNOTREG;
    klass = mono_class_from_name(mono_assembly_get_image(assembly), "Stubs", "ComActivator");
    method = klass ? mono_class_get_method_from_name(klass, "CreateInstance", 1) : NULL;
    if (!method)
        return REGDB_E_CLASSNOTREG;
    snprintf(text, sizeof text, "%08X-%04X-%04X-%02X%02X-%02X%02X%02X%02X%02X%02X",
             clsid->d1, clsid->d2, clsid->d3, clsid->d4[0], clsid->d4[1], clsid->d4[2],
             clsid->d4[3], clsid->d4[4], clsid->d4[5], clsid->d4[6], clsid->d4[7]);
    args[0] = mono_string_new(domain, text);
    result = mono_runtime_invoke(method, NULL, args, &exc);
    if (exc || !result)
        return REGDB_E_CLASSNOTREG;
    unknown = *(IUnknown **)mono_object_unbox(result);
    if (!unknown)
        return REGDB_E_CLASSNOTREG;
    hr = unknown->lpVtbl->QueryInterface(unknown, iid, ppv);
    unknown->lpVtbl->Release(unknown);
    return hr;
}

HRESULT CoSetProxyBlanket(IUnknown *proxy, uint32_t authn, uint32_t authz, void *principal,
                          uint32_t level, uint32_t impersonation, void *identity, uint32_t capabilities)
{
    return 0;
}
