/* Stand-in for the Windows CE imaging library, built into libole32.so. Mono makes the imaging
   factory with CoCreateInstance from "ole32.dll"; this library answers it for the imaging factory's
   CLSID. The factory, its images and bitmaps are plain COM objects whose slots follow IImagingFactory,
   IImage and IBitmapImage in src/IImaging/IImaging.cs; decoding and scaling go to libgdiplus. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef int32_t HRESULT;
typedef struct { uint32_t Data1; uint16_t Data2, Data3; uint8_t Data4[8]; } GUID;

#define S_OK                ((HRESULT)0)
#define E_NOTIMPL           ((HRESULT)0x80004001)
#define E_NOINTERFACE       ((HRESULT)0x80004002)
#define E_POINTER           ((HRESULT)0x80004003)
#define E_FAIL              ((HRESULT)0x80004005)
#define E_INVALIDARG        ((HRESULT)0x80070057)
#define REGDB_E_CLASSNOTREG ((HRESULT)0x80040154)
#define PixelFormat24bppRGB 0x00021808

/* The few calls of libgdiplus's flat API that this file makes. */
typedef struct { uint32_t GdiplusVersion; void *DebugEventCallback; int SuppressBackgroundThread, SuppressExternalCodecs; } GdiplusStartupInput;
typedef struct { int X, Y, Width, Height; } GpRect;
typedef struct { uint32_t Width, Height; int32_t Stride; int32_t PixelFormat; void *Scan0; uintptr_t Reserved; } BitmapData;
int GdiplusStartup(uintptr_t *token, const GdiplusStartupInput *input, void *output);
int GdipLoadImageFromFile(const uint16_t *filename, void **image);
int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, uint8_t *scan0, void **bitmap);
int GdipGetImageGraphicsContext(void *image, void **graphics);
int GdipSetInterpolationMode(void *graphics, int mode);
int GdipDrawImageRectI(void *graphics, void *image, int x, int y, int width, int height);
int GdipDeleteGraphics(void *graphics);
int GdipBitmapLockBits(void *bitmap, const GpRect *rect, uint32_t flags, int format, BitmapData *data);
int GdipBitmapUnlockBits(void *bitmap, BitmapData *data);
int GdipDisposeImage(void *image);

static const GUID IID_IUnknown = { 0x00000000, 0x0000, 0x0000, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID_IImagingFactory = { 0x327ABDA7, 0x072B, 0x11D3, { 0x9D, 0x7B, 0x00, 0x00, 0xF8, 0x1E, 0xF3, 0x2E } };
static const GUID CLSID_ImagingFactory = { 0x327ABDA8, 0x072B, 0x11D3, { 0x9D, 0x7B, 0x00, 0x00, 0xF8, 0x1E, 0xF3, 0x2E } };
static const GUID IID_IImage = { 0x327ABDA9, 0x072B, 0x11D3, { 0x9D, 0x7B, 0x00, 0x00, 0xF8, 0x1E, 0xF3, 0x2E } };
static const GUID IID_IBitmapImage = { 0x327ABDAA, 0x072B, 0x11D3, { 0x9D, 0x7B, 0x00, 0x00, 0xF8, 0x1E, 0xF3, 0x2E } };

/* GDI+ InterpolationMode for each InterpolationHint: default, nearest neighbor, bilinear,
   averaging (GDI+'s prefiltered bilinear), bicubic. */
static const int InterpolationModes[] = { 0, 5, 3, 6, 4 };

/* The factory, an image or a bitmap: the vtable pointer first, then the interface it answers and,
   for an image or a bitmap, its GDI+ image and pixel format. */
typedef struct
{
    void **vtbl;
    const GUID *iid;
    long refs;
    void *gpimage;
    int format;
} Object;

static HRESULT QueryInterface(Object *self, const GUID *iid, void **out)
{
    if (memcmp(iid, &IID_IUnknown, sizeof(GUID)) && memcmp(iid, self->iid, sizeof(GUID)))
    {
        *out = NULL;
        return E_NOINTERFACE;
    }
    __sync_add_and_fetch(&self->refs, 1);
    *out = self;
    return S_OK;
}

static uint32_t AddRef(Object *self)
{
    return __sync_add_and_fetch(&self->refs, 1);
}

static uint32_t Release(Object *self)
{
    long refs = __sync_sub_and_fetch(&self->refs, 1);
    if (refs == 0)
    {
        if (self->gpimage) GdipDisposeImage(self->gpimage);
        free(self);
    }
    return refs;
}

static HRESULT NotImplemented(void)
{
    return E_NOTIMPL;
}

static Object *NewObject(void **vtbl, const GUID *iid, void *gpimage, int format)
{
    Object *o = calloc(1, sizeof(Object));
    o->vtbl = vtbl;
    o->iid = iid;
    o->refs = 1;
    o->gpimage = gpimage;
    o->format = format;
    return o;
}

/* IImage: GetPhysicalDimension, GetImageInfo, SetImageFlags, Draw, PushIntoSink, GetThumbnail. */
static void *ImageVtbl[] = { QueryInterface, AddRef, Release,
    NotImplemented, NotImplemented, NotImplemented, NotImplemented, NotImplemented, NotImplemented };

static HRESULT LockBits(Object *self, const GpRect *rect, uint32_t flags, int format, BitmapData *data)
{
    if (format == 0) format = self->format;
    return GdipBitmapLockBits(self->gpimage, rect, flags, format, data) ? E_FAIL : S_OK;
}

static HRESULT UnlockBits(Object *self, BitmapData *data)
{
    return GdipBitmapUnlockBits(self->gpimage, data) ? E_FAIL : S_OK;
}

/* IBitmapImage: GetSize, GetPixelFormatID, LockBits, UnlockBits, GetPalette, SetPalette. */
static void *BitmapVtbl[] = { QueryInterface, AddRef, Release,
    NotImplemented, NotImplemented, LockBits, UnlockBits, NotImplemented, NotImplemented };

static HRESULT CreateImageFromFile(Object *self, const uint16_t *filename, Object **image)
{
    void *gpimage;
    *image = NULL;
    if (GdipLoadImageFromFile(filename, &gpimage)) return E_FAIL;
    *image = NewObject(ImageVtbl, &IID_IImage, gpimage, 0);
    return S_OK;
}

static HRESULT CreateBitmapFromImage(Object *self, Object *image, uint32_t width, uint32_t height,
                                     int format, int hints, Object **bitmap)
{
    void *gpbitmap, *graphics;
    int status;
    *bitmap = NULL;
    if (!image) return E_POINTER;
    if (hints < 0 || hints > 4) return E_INVALIDARG;
    if (GdipCreateBitmapFromScan0(width, height, 0, format, NULL, &gpbitmap)) return E_FAIL;
    status = GdipGetImageGraphicsContext(gpbitmap, &graphics);
    if (status == 0)
    {
        GdipSetInterpolationMode(graphics, InterpolationModes[hints]);
        status = GdipDrawImageRectI(graphics, image->gpimage, 0, 0, width, height);
        GdipDeleteGraphics(graphics);
    }
    if (status)
    {
        GdipDisposeImage(gpbitmap);
        return E_FAIL;
    }
    *bitmap = NewObject(BitmapVtbl, &IID_IBitmapImage, gpbitmap, format);
    return S_OK;
}

/* IImagingFactory: CreateImageFromStream, CreateImageFromFile, CreateImageFromBuffer,
   CreateNewBitmap, CreateBitmapFromImage. */
static void *FactoryVtbl[] = { QueryInterface, AddRef, Release,
    NotImplemented, CreateImageFromFile, NotImplemented, NotImplemented, CreateBitmapFromImage };

HRESULT CoCreateInstance(const GUID *clsid, void *outer, uint32_t context, const GUID *iid, void **out)
{
    static uintptr_t token;
    Object *factory;
    HRESULT hr;
    *out = NULL;
    if (memcmp(clsid, &CLSID_ImagingFactory, sizeof(GUID))) return REGDB_E_CLASSNOTREG;
    if (!token)
    {
        GdiplusStartupInput input = { 1, NULL, 0, 0 };
        if (GdiplusStartup(&token, &input, NULL)) return E_FAIL;
    }
    factory = NewObject(FactoryVtbl, &IID_IImagingFactory, NULL, 0);
    hr = QueryInterface(factory, iid, out);
    Release(factory);
    return hr;
}
