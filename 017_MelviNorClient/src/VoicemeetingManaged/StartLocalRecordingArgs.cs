/*
 * Carries the settings for starting a local recording: file name, MSAVRecMode, image buffer
 * pointer, mutex name, image size and frame rate. All of these are set once by the constructor and
 * have private setters. Only the file name can change later, through UpdateRecordFileName.
 * ToString builds a readable dump of every public property by reflection.
 */
using System;
using System.Reflection;

namespace MelviNor.Client.VoicemeetingManaged
{
    public class StartLocalRecordingArgs
    {
        public string RecordFileName { get; private set; }
        public MSAVRecMode RecordMode { get; private set; }
        public IntPtr ImageData { get; private set; }
        public string RecordMutexName { get; private set; }
        public int ImageWidth { get; private set; }
        public int ImageHeight { get; private set; }
        public float RecordFps { get; private set; }

        public UInt32 VideoBps { get; private set; }

        public StartLocalRecordingArgs(string recordFileName, MSAVRecMode recordMode, IntPtr imageData, string recordMutexName, int imageWidth, int imageHeight, float recordFps)
        {
            RecordFileName = recordFileName;
            RecordMode = recordMode;
            ImageData = imageData;
            RecordMutexName = recordMutexName;
            ImageWidth = imageWidth;
            ImageHeight = imageHeight;
            RecordFps = recordFps;
            // VideoBps is not a constructor parameter, so every instance starts at 800000 and,
            // with its private setter, keeps that value.
            VideoBps = 800000;
        }

        public void UpdateRecordFileName(string filename)
        {
            RecordFileName = filename;
        }

        public string ToString()
        {
            PropertyInfo[] pis = this.GetType().GetProperties();
            string result = "";
            foreach (var pi in pis)
            {
                // For RecordFps 25 and a null RecordMutexName this appends "RecordFps:[25] " and
                // "RecordMutexName:[] "; the ?. turns a null value into an empty pair of brackets
                // instead of throwing.
                result += pi.Name + ":[" + pi.GetValue(this)?.ToString() + "] ";
            }
            return result;
        }
    }
}
