/*
 * Wraps a native PLC client library through P/Invoke, with each managed class holding an IntPtr to
 * a native object. Handler opens a connection by host and port and exposes device info, start and
 * stop, and raw memory access addressed by a memory base and an offset. Variable objects come from
 * Handler.GetVariable or Variable.ChildAt and form a tree through their parent link; their offset
 * and memory base are resolved through the owning Handler. MemoryInfo holds a native
 * base/offset/size record, which can be filled from a Variable, and MemoryList collects such
 * records so Handler.Synch can hand them to the library in one call. Native objects are released
 * by Handler.Close, MemoryInfo.Free and MemoryList.Destroy, each of which zeroes its handle so
 * that a repeat call does nothing.
 */
using System;
using System.Runtime.InteropServices;

#pragma warning disable CS1591

namespace Plc3.Ga.Client
{
    /// <summary>
    /// Signature for a callback that receives a DeviceState.
    /// </summary>
    public delegate void ClientStatusChangedDelegate(DeviceState state);

    /// <summary>
    /// Variable.Access casts the int from Plc3GaVariable_access straight to this enum, so these
    /// numbers must match the native codes; an unlisted code still casts without error and yields
    /// an unnamed value.
    /// </summary>
    public enum VariableAccess
    {
        Input = 1,
        Output = 2,
        InOut = 3,
        Var = 4,
        VarConst = 5,
        VarTemp = 6,
        VarTempConst = 7,
        VarGlobal = 8,
        VarGlobalConst = 9,
        VarGlobalPersistent = 10,
        VarGlobalExternal = 11,
        VarExternal = 12,
        None = 13
    }

    /// <summary>
    /// Variable.DataType casts the native int straight to this enum; numbering starts at 1, so a
    /// native 0 or any unlisted code becomes an unnamed value rather than a member.
    /// </summary>
    public enum DataType
    {
        ADST_BIT = 1,
        ADST_INT8 = 2,
        ADST_INT16 = 3,
        ADST_INT32 = 4,
        ADST_INT64 = 5,
        ADST_UINT8 = 6,
        ADST_UINT16 = 7,
        ADST_UINT32 = 8,
        ADST_UINT64 = 9,
        ADST_REAL32 = 10,
        ADST_REAL64 = 11,
        ADST_STRING = 12,
        ADST_BYTE = 13,
        ADST_WORD = 14,
        ADST_DWORD = 15,
        ADST_LWORD = 16,
        ADST_WSTRING = 17,
        ADST_STRUCT = 18,
        ADST_ARRAY = 19,
        ADST_ARRAYOFSTRUCT = 20,
        ADST_FB_INSTANCE = 21,
        ADST_TYPEID = 22,
        ADST_ENUM = 23,
        ADST_TIME = 24,
        ADST_DATE = 25,
        ADST_TOD = 26,
        ADST_DT = 27
    }

    /// <summary>
    /// Handler.DeviceState casts the native status int directly; the values are not contiguous, so
    /// code switching on them must not assume a range.
    /// </summary>
    public enum DeviceState
    {
        StatusInvalid = 0x00,
        StatusIdle = 0x01,
        StatusReset = 0x02,
        StatusInit = 0x03,
        StatusStart = 0x04,
        StatusRun = 0x05,
        StatusStop = 0x06,
        StatusSaveCfg = 0x07,
        StatusLoadCFG = 0x08,
        StatusError = 0x0B,
        StatusIOError = 0x7D0
    }

    /// <summary>
    /// Owns one native client handle, where zero means never opened or already closed. Most members
    /// pass _handle to the library without checking it, so only Open, IsOpen, Close and Dispose are
    /// guarded against a zero handle.
    /// </summary>
    public sealed class Handler : IDisposable
    {
        /// <summary>
        /// Assigned only after Open succeeds, so a failed Open leaves the previous host and port in
        /// place.
        /// </summary>
        string _host;
        int _port;
        /// <summary>
        /// Status codes from reload, start and stop; only None is compared, so any nonzero result
        /// throws, whether it is IO, Failed or an unlisted value.
        /// </summary>
        enum ErrorCode
        {
            None = 0,
            IO = 1,
            Failed = 2
        };

        #region C++ INTERFACE TO plc3Ga clientlib

        /// <summary>
        /// Every import here uses the library name "plc3-ga-client" and cdecl; with no CharSet
        /// given, the host string is marshaled as ANSI.
        /// </summary>
        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr Plc3GaClient_open(string host, int port);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Plc3GaClient_reload(IntPtr client);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool Plc3GaClient_isConnected(IntPtr client);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Plc3GaClient_start(IntPtr client);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Plc3GaClient_stop(IntPtr client);

        /// <summary>
        /// Returns a pointer to a native string that the wrapper copies with PtrToStringAnsi and
        /// never frees, so the buffer stays owned by the library.
        /// </summary>
        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr Plc3GaClient_deviceName(IntPtr client);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr Plc3GaClient_deviceVersion(IntPtr client);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Plc3GaClient_deviceStatus(IntPtr client);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Plc3GaClient_variableCount(IntPtr client);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr Plc3GaClient_variable(IntPtr client, int index);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint Plc3GaClient_variableOffset(IntPtr client, IntPtr var);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint Plc3GaClient_memoryBase(IntPtr client, IntPtr var);

        /// <summary>
        /// Receives the native handle of a MemoryList, not a managed array.
        /// </summary>
        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Plc3GaClient_synch(IntPtr client, IntPtr memorys, bool read);

        /// <summary>
        /// Unlike read, get takes no size; the managed Get decides how many bytes to copy from the
        /// returned pointer.
        /// </summary>
        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr Plc3GaClient_get(IntPtr client, uint membase, uint offset);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr Plc3GaClient_read(IntPtr client, uint membase, uint offset, uint size);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Plc3GaClient_set(IntPtr client, uint membase, uint offset, byte[] data, uint size);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Plc3GaClient_write(IntPtr client, uint membase, uint offset, byte[] data, uint size);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Plc3GaClient_close(IntPtr client);

        private IntPtr _handle = IntPtr.Zero;

        #endregion
        #region C# wrapper to C++ INTERFACE

        /// <summary>
        /// Leaves the handle zero; Open must succeed before device or memory members are used.
        /// </summary>
        public Handler()
        {
        }

        /// <summary>
        /// Throws if the connection cannot be established, so a constructed instance is open unless
        /// Open's exception is caught.
        /// </summary>
        public Handler(string host, int port)
        {
            Open(host, port);
        }

        /// <summary>
        /// PtrToStringAnsi returns null for a zero pointer, so a missing name reaches the caller as
        /// null rather than an exception.
        /// </summary>
        public String DeviceName
        {
            get { return Marshal.PtrToStringAnsi(Plc3GaClient_deviceName(_handle)); }
        }

        public String DeviceVersion
        {
            get { return Marshal.PtrToStringAnsi(Plc3GaClient_deviceVersion(_handle)); }
        }

        public DeviceState DeviceState
        {
            get { return (DeviceState)Plc3GaClient_deviceStatus(_handle); }
        }

        public Int32 VariableCount
        {
            get { return Plc3GaClient_variableCount(_handle); }
        }

        /// <summary>
        /// The index is not range-checked here. Each call builds a new wrapper, so two calls with
        /// the same index give distinct objects over the same native pointer; a null parent marks a
        /// top-level variable.
        /// </summary>
        public Variable GetVariable(int index)
        {
            return new Variable(this, Plc3GaClient_variable(_handle, index), index);
        }

        public void Open(string host, int port)
        {
            // A handle held from an earlier Open is released first.
            Close();
            _handle = Plc3GaClient_open(host, port);
            // IsOpen requires both a nonzero handle and a live connection. If the library returns
            // a handle that reports not connected, the exception is thrown with the handle still
            // in _handle, and a later Close or Dispose releases it.
            if (IsOpen == false)
                throw new Exception(String.Format("connection to {0}:{1} failed with handle {2}", host, port, _handle));

            _host = host;
            _port = port;
        }

        public void Reload()
        {
            // Any nonzero status throws, and the message reads as a connection failure for every
            // nonzero code.
            int status = Plc3GaClient_reload(_handle);
            if (status != (int)ErrorCode.None)
                throw new Exception("connection failed");
        }

        public bool IsOpen
        {
            get
            {
                // Short-circuits so the native connectivity query is never sent a zero handle.
                if (_handle == IntPtr.Zero)
                    return false;

                return Plc3GaClient_isConnected(_handle);
            }
        }

        /// <summary>
        /// Asks the library for size bytes at memBase+Offset and copies exactly size bytes into a
        /// new array; for example, size 4 yields a 4-byte array. A zero pointer or any exception
        /// during the call or copy returns null, so callers see null rather than an exception. The
        /// returned native buffer is not freed here.
        /// </summary>
        public byte[] Read(uint memBase, uint Offset, uint size)
        {
            try
            {
                IntPtr pData = Plc3GaClient_read(_handle, memBase, Offset, size);
                if (pData.Equals(IntPtr.Zero))
                    return null;

                byte[] data = new byte[size];
                Marshal.Copy(pData, data, 0, data.Length);
                return data;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public byte[] Get(uint memBase, uint offset, uint size)
        {
            try
            {
                // The native call gets no length; the caller's size alone decides how many bytes
                // Marshal.Copy reads from the returned pointer.
                IntPtr pData = Plc3GaClient_get(_handle, memBase, offset);
                if (pData.Equals(IntPtr.Zero))
                    return null;

                byte[] data = new byte[size];
                Marshal.Copy(pData, data, 0, data.Length);
                return data;
            }
            catch (Exception)
            {
                // As in Read, every exception is swallowed and reported only as null.
                return null;
            }
        }

        /// <summary>
        /// Returns the native status as-is without throwing, unlike Start, Stop and Reload; the
        /// caller must check it.
        /// </summary>
        public int Write(byte[] data, uint memBase, uint offset, uint size)
        {
            return Plc3GaClient_write(_handle, memBase, offset, data, size);
        }

        /// <summary>
        /// Same contract as Write, calling the native set entry point; the status is returned, not
        /// thrown.
        /// </summary>
        public int Set(byte[] data, uint memBase, uint offset, uint size)
        {
            return Plc3GaClient_set(_handle, memBase, offset, data, size);
        }

        /// <summary>
        /// The list's current native handle is passed through; after MemoryList.Destroy that handle
        /// is zero.
        /// </summary>
        public int Synch(MemoryList memory, bool read)
        {
            return Plc3GaClient_synch(_handle, memory.Native, read);
        }

        public void Close()
        {
            // Closing is skipped only when the handle is zero; a handle whose connection dropped
            // is released too.
            if (_handle == IntPtr.Zero)
                return;

            // Zeroing after release makes Close safe to repeat, which Open and Dispose both rely
            // on since they call it unconditionally.
            Plc3GaClient_close(_handle);
            _handle = IntPtr.Zero;
        }

        public void Dispose()
        {
            Close();
        }

        public void Start()
        {
            // Any nonzero native status becomes an exception, so returning normally means the
            // library reported None.
            int status = Plc3GaClient_start(_handle);
            if (status != (int)ErrorCode.None)
                throw new Exception("start failed");
        }

        public void Stop()
        {
            int status = Plc3GaClient_stop(_handle);
            if (status != (int)ErrorCode.None)
                throw new Exception("stop failed");
        }

        /// <summary>
        /// Called by Variable.Offset; the offset is resolved by the client handle together with the
        /// variable's native pointer, so it needs an open Handler.
        /// </summary>
        public uint GetVariableOffset(Variable var)
        {
            return Plc3GaClient_variableOffset(_handle, var.Native);
        }

        public uint GetVariableMemoryBase(Variable var)
        {
            return Plc3GaClient_memoryBase(_handle, var.Native);
        }

        #endregion
    }

    /// <summary>
    /// Immutable pair of bounds copied from a native Dim; no check is made that From is not greater
    /// than To.
    /// </summary>
    public sealed class Dimension
    {
        int _from;
        int _to;

        public Dimension(int from, int to)
        {
            _from = from;
            _to = to;
        }

        public int From
        {
            get { return _from; }
        }

        public int To
        {
            get { return _to; }
        }
    }

    internal delegate void StatusNotificationDelegate(IntPtr client, Int32 status, IntPtr obj);

    /// <summary>
    /// Sequential layout of two Int32 fields so it matches the struct the library returns by value
    /// from Plc3GaVariable_dimension; field order matters.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct Dim
    {
        public Int32 from;
        public Int32 to;
    }

    /// <summary>
    /// Each instance creates its own native record in the constructor, and the three properties
    /// read and write that record directly, with no managed copy. After Free the handle is zero and
    /// the properties pass zero to the library.
    /// </summary>
    public sealed class MemoryInfo
    {
        #region C++ INTERFACE
		[DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr Plc3GaMemInfo_create();

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt32 Plc3GaMemInfo_memoryBase(IntPtr handle);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Plc3GaMemInfo_setMemoryBase(IntPtr handle, UInt32 memBase);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt32 Plc3GaMemInfo_offset(IntPtr handle);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Plc3GaMemInfo_setOffset(IntPtr handle, UInt32 offset);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt32 Plc3GaMemInfo_size(IntPtr handle);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Plc3GaMemInfo_setSize(IntPtr handle, UInt32 size);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Plc3GaMemInfo_destroy(IntPtr handle);

        IntPtr _ownHandle = IntPtr.Zero;
        #endregion

        #region C# WRAPPER

        public MemoryInfo()
        {
            _ownHandle = Plc3GaMemInfo_create();
            if (_ownHandle == IntPtr.Zero)
                throw new Exception("create memory info failded");
        }

        /// <summary>
        /// Creates a separate native record and copies the three values, so later changes to either
        /// instance do not affect the other.
        /// </summary>
        public MemoryInfo(MemoryInfo memInfo)
        {
            _ownHandle = Plc3GaMemInfo_create();
            if (_ownHandle == IntPtr.Zero)
                throw new Exception("create memory info failded");

            MemBase = memInfo.MemBase;
            Offset = memInfo.Offset;
            Size = memInfo.Size;
        }

        /// <summary>
        /// MemoryBase and Offset are fetched through the variable's Handler, so that client must be
        /// open; Size comes from the variable itself.
        /// </summary>
        public MemoryInfo(Variable var)
        {
            _ownHandle = Plc3GaMemInfo_create();
            if (_ownHandle == IntPtr.Zero)
                throw new Exception("create memory info failded");

            MemBase = var.MemoryBase;
            Offset = var.Offset;
            Size = var.Size;
        }


        public MemoryInfo(UInt32 memBase, UInt32 offset, UInt32 size)
        {
            _ownHandle = Plc3GaMemInfo_create();
            if (_ownHandle == IntPtr.Zero)
                throw new Exception("create memory info failed");

            MemBase = memBase;
            Offset = offset;
            Size = size;
        }

        internal IntPtr Native
        {
            get { return _ownHandle; }
        }

        public UInt32 MemBase
        {
            get { return Plc3GaMemInfo_memoryBase(_ownHandle); }
            set { Plc3GaMemInfo_setMemoryBase(_ownHandle, value); }
        }

        public UInt32 Offset
        {
            get { return Plc3GaMemInfo_offset(_ownHandle); }
            set { Plc3GaMemInfo_setOffset(_ownHandle, value); }
        }

        public UInt32 Size
        {
            get { return Plc3GaMemInfo_size(_ownHandle); }
            set { Plc3GaMemInfo_setSize(_ownHandle, value); }
        }

        /// <summary>
        /// Safe to repeat because the handle is zeroed after destroy.
        /// </summary>
        public void Free()
        {
            if (_ownHandle == IntPtr.Zero)
                return;

            Plc3GaMemInfo_destroy(_ownHandle);
            _ownHandle = IntPtr.Zero;
        }
        #endregion
    }

    /// <summary>
    /// Holds a native variable pointer plus its owning Handler, an optional parent and its index.
    /// Offset and MemoryBase go through the Handler; every other property queries the library on
    /// each access, with no caching.
    /// </summary>
    public sealed class Variable
    {
        IntPtr _handle;
        Variable _parent;
        Handler _client;
        int _index;

        #region C++ INTERFACE

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr Plc3GaVariable_name(IntPtr handle);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr Plc3GaVariable_attribute(IntPtr handle);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Plc3GaVariable_access(IntPtr handle);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Plc3GaVariable_dataType(IntPtr handle);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint Plc3GaVariable_size(IntPtr handle);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Plc3GaVariable_childCount(IntPtr handle);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr Plc3GaVariable_child(IntPtr handle, int index);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Plc3GaVariable_dimensionCount(IntPtr handle);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern Dim Plc3GaVariable_dimension(IntPtr handle, int index);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool Plc3GaVariable_isConstant(IntPtr handle);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool Plc3GaVariable_isGlobalConstant(IntPtr handle);

        #endregion

        #region C# WRAPPER

        /// <summary>
        /// The handle is stored without a zero check, so an invalid index passed to GetVariable or
        /// ChildAt surfaces only when a property is read.
        /// </summary>
        public Variable(Handler client, IntPtr handle, int index, Variable parent = null)
        {
            _client = client;
            _handle = handle;
            _parent = parent;
            _index = index;
        }

        public UInt32 Offset
        {
            // Re-queried on every access through the client rather than stored.
            get { return _client.GetVariableOffset(this); }
        }

        public UInt32 MemoryBase
        {
            get { return _client.GetVariableMemoryBase(this); }
        }

        public IntPtr Native
        {
            get { return _handle; }
        }

        public Variable Parent
        {
            get { return _parent; }
        }

        public Handler Client
        {
            get { return _client; }
        }

        public String Name
        {
            get { return Marshal.PtrToStringAnsi(Plc3GaVariable_name(_handle)); }
        }

        public String Attribute
        {
            get { return Marshal.PtrToStringAnsi(Plc3GaVariable_attribute(_handle)); }
        }

        public VariableAccess Access
        {
            get { return (VariableAccess)Plc3GaVariable_access(_handle); }
        }

        public DataType DataType
        {
            get { return (DataType)Plc3GaVariable_dataType(_handle); }
        }

        public UInt32 Size
        {
            get { return Plc3GaVariable_size(_handle); }
        }

        public Int32 ChildCount
        {
            get { return Plc3GaVariable_childCount(_handle); }
        }

        public Int32 Index
        {
            get { return _index; }
        }

        /// <summary>
        /// The child's index is its position within this parent, not a global index, and setting
        /// the parent to this lets callers walk up until Parent is null.
        /// </summary>
        public Variable ChildAt(int index)
        {
            return new Variable(_client, Plc3GaVariable_child(_handle, index), index, this);
        }

        public Int32 Dimensions
        {
            get { return Plc3GaVariable_dimensionCount(_handle); }
        }

        /// <summary>
        /// The native struct is copied by value into a managed Dimension; a native {from 0, to 9}
        /// becomes From 0, To 9.
        /// </summary>
        public Dimension DimensionAt(int index)
        {
            Dim dim = Plc3GaVariable_dimension(_handle, index);
            return new Dimension(dim.from, dim.to);
        }

        public bool IsConstant
        {
            get { return Plc3GaVariable_isConstant(_handle); }
        }

        public bool IsGlobalConstant
        {
            get { return Plc3GaVariable_isGlobalConstant(_handle); }
        }

        #endregion
    }

    /// <summary>
    /// Native list of MemoryInfo records handed to Handler.Synch. Add, Remove and IndexOf pass each
    /// MemoryInfo's native handle, so membership is by that handle rather than by managed object or
    /// value.
    /// </summary>
    public sealed class MemoryList : IDisposable
    {
        IntPtr _handle = IntPtr.Zero;

        #region C++ INTERFACE

        /// <summary>
        /// The EntryPoint is given explicitly and equals the method name.
        /// </summary>
        [DllImport("plc3-ga-client", EntryPoint = "Plc3GaMemInfoList_create", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr Plc3GaMemInfoList_create();

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Plc3GaMemInfoList_destroy(IntPtr handle);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Plc3GaMemInfoList_count(IntPtr handle);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Plc3GaMemInfoList_add(IntPtr handle, IntPtr memInfo);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Plc3GaMemInfoList_remove(IntPtr handle, IntPtr memInfo);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Plc3GaMemInfoList_at(IntPtr handle, Int32 index);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Plc3GaMemInfoList_clear(IntPtr handle);

        [DllImport("plc3-ga-client", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Plc3GaMemInfoList_find(IntPtr handle, IntPtr var);

        #endregion

        #region C# WRAPPER

        /// <summary>
        /// Creates the native list once; the handle stays valid until Destroy or Dispose.
        /// </summary>
        public MemoryList()
        {
            _handle = Plc3GaMemInfoList_create();
        }

        public void Dispose()
        {
            Destroy();
        }

        public IntPtr Native
        {
            get { return _handle; }
        }

        /// <summary>
        /// Zeroing after destroy makes repeat calls and a later Dispose do nothing.
        /// </summary>
        public void Destroy()
        {
            if (_handle == IntPtr.Zero)
                return;

            Plc3GaMemInfoList_destroy(_handle);
            _handle = IntPtr.Zero;
        }

        public Int32 Count
        {
            get { return Plc3GaMemInfoList_count(_handle); }
        }

        public void Add(MemoryInfo var)
        {
            Plc3GaMemInfoList_add(_handle, var.Native);
        }

        public void Remove(MemoryInfo var)
        {
            Plc3GaMemInfoList_remove(_handle, var.Native);
        }

        public void Remove(Int32 index)
        {
            Plc3GaMemInfoList_at(_handle, index);
        }

        public void Clear()
        {
            Plc3GaMemInfoList_clear(_handle);
        }

        /// <summary>
        /// Returns the native find result unchanged, matching by the MemoryInfo's native handle.
        /// </summary>
        public Int32 IndexOf(MemoryInfo var)
        {
            return Plc3GaMemInfoList_find(_handle, var.Native);
        }
        #endregion
    }
}
