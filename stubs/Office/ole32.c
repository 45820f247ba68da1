/* Stand-in for Windows' ole32.dll: CoRegisterMessageFilter only. Mono loads it as libole32.so
   from the calling assembly's folder. It keeps the filter it is given and hands back the one before. */
#include <stddef.h>

typedef struct Unknown Unknown;

struct UnknownVtbl
{
    long (*QueryInterface)(Unknown *self, const void *riid, void **object);
    unsigned long (*AddRef)(Unknown *self);
    unsigned long (*Release)(Unknown *self);
};

struct Unknown
{
    const struct UnknownVtbl *lpVtbl;
};

static Unknown *registered;

int CoRegisterMessageFilter(Unknown *lpMessageFilter, Unknown **lplpMessageFilter)
{
    if (lpMessageFilter != NULL)
        lpMessageFilter->lpVtbl->AddRef(lpMessageFilter);

    if (lplpMessageFilter != NULL)
        *lplpMessageFilter = registered;
    else if (registered != NULL)
        registered->lpVtbl->Release(registered);

    registered = lpMessageFilter;
    return 0; /* S_OK */
}
