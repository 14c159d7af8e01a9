using IxroNix.Data.PLC;
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace IxroNix.Data
{
    /// <summary>
    /// Count values of T in unmanaged memory named by ProcessName and MemName. WriteFile saves
    /// them to a file of the same names, from which a new instance starts.
    /// </summary>
    public unsafe class PlcBase<T> where T : unmanaged
    {
        public readonly T* Bit_Base;

        private readonly int _size;
        private readonly string _path;

        public PlcBase(ShareMemoryType type, string ProcessName, string MemName, ushort count, bool useOffset, bool useLock)
        {
            _size = count * sizeof(T);
            _path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, type.ToString(), ProcessName, MemName + ".bin");
            Bit_Base = (T*)Marshal.AllocHGlobal(Math.Max(_size, 1));
            byte[] saved = File.Exists(_path) ? File.ReadAllBytes(_path) : new byte[0];
            byte[] data = new byte[_size];
            Array.Copy(saved, data, Math.Min(saved.Length, _size));
            Marshal.Copy(data, 0, (IntPtr)Bit_Base, _size);
        }

        public void WriteFile()
        {
            lock (this)
            {
                byte[] data = new byte[_size];
                Marshal.Copy((IntPtr)Bit_Base, data, 0, _size);
                Directory.CreateDirectory(Path.GetDirectoryName(_path));
                File.WriteAllBytes(_path, data);
            }
        }
    }
}
