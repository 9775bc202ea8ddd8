using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Resources;
using race;

namespace IImaging
{
    // Imaging-COM interop.

    [System.Runtime.InteropServices.StructLayout( System.Runtime.InteropServices.LayoutKind.Sequential )]
    public struct BitmapData
    {
        /// <summary>
        /// Image dimensions in pixel.
        /// </summary>
        public uint Width, Height;

        /// <summary>
        /// Memory stride between consecutive lines of image data buffer in bytes.
        /// Can be negative if orientation is bottom up.
        /// </summary>
        public int Stride;

        /// <summary>
        /// Pixel format of lock buffer.
        /// </summary>
        public PixelFormatID PixelFormat;

        /// <summary>
        /// Address of locked buffer.
        /// </summary>
        public IntPtr Scan0;

       /// <summary>
       /// Keep this field even though it is never read here. Without it the struct's size no longer
       /// matches what LockBits writes. Pass the struct LockBits filled back to UnlockBits
       /// unchanged. The UnlockBits summary says that call frees the Scan0 buffer, so don't use
       /// Scan0 after unlocking.
       /// </summary>
       public IntPtr Reserved;
    }

    /// <summary>
    /// Pixel format of an image or of a locked buffer. The values cross into native code.
    /// </summary>
    public enum PixelFormatID
    {
        PixelFormatUndefined = 0,
        PixelFormat24bppRGB = 0x00021808
    }

    /// <summary>
    /// How a bitmap is locked by IBitmapImage.LockBits.
    /// </summary>
    public enum ImageLockMode
    {
        ImageLockModeRead = 1
    }

    /// <summary>
    /// Information about an image, as IImage.GetImageInfo returns it.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout( System.Runtime.InteropServices.LayoutKind.Sequential )]
    public struct ImageInfo
    {
        public Guid RawDataFormat;
        public PixelFormatID PixelFormat;
        public uint Width, Height;
        public uint TileWidth, TileHeight;
        public double Xdpi, Ydpi;
        public uint Flags;
    }

    // This COM module contains interface definitions for Imaging.dll

    /// <summary>
    /// Interpolation algorithm hint to be used with Resize.
    /// </summary>
    public enum InterpolationHint
    {
        /// <summary>
        /// These numbers are the values the native imaging code receives, not just labels.
        /// Renumbering or reordering members changes which interpolation algorithm is requested.
        /// Casting an integer outside 0 to 4 into this enum compiles, but it names no hint listed
        /// here.
        /// </summary>
        InterpolationHintDefault = 0,
        InterpolationHintNearestNeighbor = 1,
        InterpolationHintBilinear = 2,
        InterpolationHintAveraging = 3,
        InterpolationHintBicubic = 4,
    };

    /// <summary>
    /// Generic interface for an image.
    /// Platforms can provide different implementations, providing access either to metadata only or to the image 
    /// pixel data in different formats.
    /// In v1.0, the platform provides accesss to a BMP metadata only image implementation.
    /// Table 5-3 shows the methods common to all the various image implementations.
    /// </summary>
    [System.Runtime.InteropServices.ComImport,
    System.Runtime.InteropServices.ComVisible( true ),
    System.Runtime.InteropServices.Guid( "327ABDA9-072B-11D3-9D7B-0000F81EF32E" ),
    System.Runtime.InteropServices.InterfaceType( System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown )]
    public interface IImage
    {
        /// <summary>
        /// Gets the physical dimensions of an IImage in 1/1000<SUP>th</SUP> inch. 
        /// A value of -1 for a physical dimension means the data is not available.
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.PreserveSig]
        uint GetPhysicalDimension( [System.Runtime.InteropServices.Out] out System.Drawing.Size size );

        /// <summary>
        /// Gets the ImageInfo structure from an IImage object.
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.PreserveSig]
        uint GetImageInfo( [System.Runtime.InteropServices.Out] out ImageInfo info );

        /// <summary>
        /// Sets the rendering and Color Management flags of an IImage object.
        /// </summary>
        /// <param name="flags"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.PreserveSig]
        uint SetImageFlags( uint flags );

        /// <summary>
        /// Draws an IImage object at a specified location on a Windows CE device.
        /// </summary>
        /// <param name="hdc"></param>
        /// <param name="dstRect"></param>
        /// <param name="NULL"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.PreserveSig]
        uint Draw( [System.Runtime.InteropServices.In] IntPtr hdc,
                   [System.Runtime.InteropServices.In] ref System.Drawing.Rectangle dstRect,
                   [System.Runtime.InteropServices.In] IntPtr NULL );

        /// <summary>
        /// Not supported. Use IImage::GetThumbnail instead.
        /// </summary>
        /// <returns></returns>
        [System.Runtime.InteropServices.PreserveSig]
        uint PushIntoSink();

        /// <summary>
        /// Gets a thumbnail from an IImage object.
        /// </summary>
        /// <param name="thumbWidth"></param>
        /// <param name="thumbHeight"></param>
        /// <param name="thumbImage"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.PreserveSig]
        uint GetThumbnail( uint thumbWidth,
                           uint thumbHeight,
                           out IImage thumbImage );
    }





    /// <summary>
    /// Provides methods for determining the resolution and size, locking and unlocking, and accessing the color table.
    /// </summary>
    [System.Runtime.InteropServices.ComImport,
    System.Runtime.InteropServices.ComVisible( true ),
    System.Runtime.InteropServices.Guid( "327ABDAA-072B-11D3-9D7B-0000F81EF32E" ),
    System.Runtime.InteropServices.InterfaceType( System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown )]
    public interface IBitmapImage
    {
        /// <summary>
        /// Gets the size of the client's bitmap image.
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.PreserveSig]
        uint GetSize( [System.Runtime.InteropServices.Out] out System.Drawing.Size size );

        /// <summary>
        /// Gets the pixel format of the client's bitmap image.
        /// </summary>
        /// <param name="pixelFormat"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.PreserveSig]
        uint GetPixelFormatID( [System.Runtime.InteropServices.Out] out PixelFormatID pixelFormat );

        /// <summary>
        /// Locks a rectangle of pixels in the bitmap image.
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="flags"></param>
        /// <param name="pixelFormat"></param>
        /// <param name="lockedBitmapData"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.PreserveSig]
        uint LockBits( [System.Runtime.InteropServices.In] ref System.Drawing.Rectangle rect,
                       uint flags,
                       PixelFormatID pixelFormat,
                       [System.Runtime.InteropServices.Out] out BitmapData lockedBitmapData );

        /// <summary>
        /// Decrements the lock count on the bitmap image, frees the BitmapData structure, and frees the BitmapData.Scan0 buffer, as specified by the BufferDisposalFlags in the ImageInfo structure.
        /// </summary>
        /// <param name="lockedBitmapData"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.PreserveSig]
        uint UnlockBits( [System.Runtime.InteropServices.In] ref BitmapData lockedBitmapData );

        /// <summary>
        /// Gets the color table of the bitmap image.
        /// </summary>
        /// <returns></returns>
        [System.Runtime.InteropServices.PreserveSig]
        uint GetPalette();

        /// <summary>
        /// Sets the color table of the bitmap image.
        /// </summary>
        /// <returns></returns>
        [System.Runtime.InteropServices.PreserveSig]
        uint SetPalette();
    }

    /// <summary>
    /// Creates images from files and bitmaps from images.
    /// </summary>
    [System.Runtime.InteropServices.ComImport,
    System.Runtime.InteropServices.ComVisible( true ),
    System.Runtime.InteropServices.Guid( "327ABDA7-072B-11D3-9D7B-0000F81EF32E" ),
    System.Runtime.InteropServices.InterfaceType( System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown )]
    public interface IImagingFactory
    {
        [System.Runtime.InteropServices.PreserveSig]
        uint CreateImageFromStream();

        /// <summary>
        /// Creates a decoded image from a file.
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.PreserveSig]
        uint CreateImageFromFile( [System.Runtime.InteropServices.MarshalAs( System.Runtime.InteropServices.UnmanagedType.LPWStr )] string filename,
                                  [System.Runtime.InteropServices.Out] out IImage image );

        [System.Runtime.InteropServices.PreserveSig]
        uint CreateImageFromBuffer();

        [System.Runtime.InteropServices.PreserveSig]
        uint CreateNewBitmap();

        /// <summary>
        /// Creates a bitmap of the given size and pixel format from an image, scaled with the given hint.
        /// </summary>
        /// <param name="image"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="pixelFormat"></param>
        /// <param name="hints"></param>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.PreserveSig]
        uint CreateBitmapFromImage( IImage image,
                                    uint width,
                                    uint height,
                                    PixelFormatID pixelFormat,
                                    InterpolationHint hints,
                                    [System.Runtime.InteropServices.Out] out IBitmapImage bitmap );
    }

    /// <summary>
    /// Says which routine must release the Scan0 buffer of a locked bitmap, as referenced by the
    /// UnlockBits summary. A mismatched free routine would release memory through the wrong
    /// allocator. None means no disposal routine is named. The numeric values must stay as they
    /// are, because they are compared against flags produced on the native side.
    /// </summary>
    public enum BufferDisposalFlag
    {
        BufferDisposalFlagNone = 0,	// No buffer disposal flag
        BufferDisposalFlagGlobalFree = 1,	// Buffer must be freed with GlobalFree
        BufferDisposalFlagCoTaskMemFree = 2,	// Buffer must be freed with CoTaskMemFree
        BufferDisposalFlagUnmapView = 3	// Buffer must be freed with UnmapViewOfFile
    }
}
