using System;
using System.Runtime.InteropServices;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// One video channel's frame buffer, shared with the voice engine: the engine writes each
    /// decoded (or captured) frame into it and the render thread copies it out. The buffer holds a
    /// header of three ints - a version number the engine raises with every frame, the width and
    /// the height - followed by the pixels, 3 bytes per pixel (BGR) with no row padding.
    /// </summary>
    internal class VideoModel : IDisposable
    {
        private const int HEADER_SIZE = 3 * sizeof(int);
        private const int BYTES_PER_PIXEL = 3;

        /// <summary>
        /// The largest frame the buffer takes (1920 x 1080).
        /// </summary>
        public const int MAX_WIDTH = 1920;
        public const int MAX_HEIGHT = 1080;

        private readonly object bufferLock = new object();
        private IntPtr buffer;

        /// <summary>
        /// Ticks in a row without a new frame; passed by reference to the render code, hence a
        /// field.
        /// </summary>
        public int VideoImageNotUpdatedCount;

        public int LastVideoImageUpdatedCountNo { get; set; }

        /// <summary>
        /// The number of ticks without a new frame after which the channel counts as stalled.
        /// </summary>
        public int VideoImageNotUpdatedLimitCount { get; set; }

        public VideoModelType VideoModelType { get; private set; }

        public VideoModel(VideoModelType videoModelType)
        {
            VideoModelType = videoModelType;
            int size = HEADER_SIZE + MAX_WIDTH * MAX_HEIGHT * BYTES_PER_PIXEL;
            buffer = Marshal.AllocHGlobal(size);
            // An all-zero header means "no frame yet".
            for (int i = 0; i < HEADER_SIZE; i += sizeof(int))
            {
                Marshal.WriteInt32(buffer, i, 0);
            }
        }

        /// <summary>
        /// The buffer handed to the engine.
        /// </summary>
        public IntPtr DataPtr
        {
            get { return buffer; }
        }

        /// <summary>
        /// Reads the frame's version and size without touching the pixels. False while no frame
        /// has been written, or after Dispose.
        /// </summary>
        public bool CopyImageHeader(ref int versionNo, ref int width, ref int height)
        {
            lock (bufferLock)
            {
                if (buffer == IntPtr.Zero)
                {
                    return false;
                }

                versionNo = Marshal.ReadInt32(buffer, 0);
                width = Marshal.ReadInt32(buffer, sizeof(int));
                height = Marshal.ReadInt32(buffer, 2 * sizeof(int));
                return versionNo != 0
                    && width > 0 && width <= MAX_WIDTH
                    && height > 0 && height <= MAX_HEIGHT;
            }
        }

        /// <summary>
        /// Copies a width x height frame into a Bgr24 bitmap buffer, whose rows are padded to 4
        /// bytes. False when the frame in the buffer no longer has that size.
        /// </summary>
        public bool CopyImageData(int width, int height, IntPtr destination)
        {
            lock (bufferLock)
            {
                if (buffer == IntPtr.Zero
                    || Marshal.ReadInt32(buffer, sizeof(int)) != width
                    || Marshal.ReadInt32(buffer, 2 * sizeof(int)) != height)
                {
                    return false;
                }

                int sourceStride = width * BYTES_PER_PIXEL;
                int destinationStride = (sourceStride + 3) & ~3;
                byte[] row = new byte[sourceStride];
                for (int y = 0; y < height; y++)
                {
                    Marshal.Copy(buffer + HEADER_SIZE + y * sourceStride, row, 0, sourceStride);
                    Marshal.Copy(row, 0, destination + y * destinationStride, sourceStride);
                }
                return true;
            }
        }

        /// <summary>
        /// Starts the stall count again, as after a new frame.
        /// </summary>
        public void ClearVideoImageNotUpdatedCount()
        {
            VideoImageNotUpdatedCount = 0;
        }

        public void Dispose()
        {
            lock (bufferLock)
            {
                if (buffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(buffer);
                    buffer = IntPtr.Zero;
                }
            }
        }
    }
}
