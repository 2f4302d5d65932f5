/*
 * Wraps a native metadata object from nativeengine.dll behind a pointer, giving access to version
 * strings, a profile name, a bundle version and a list of asset entries. Instances come from four
 * static factories, and each factory returns null when native code hands back a zero pointer.
 * Every instance method first checks that the pointer is still non-zero and throws
 * NullReferenceException otherwise, so a call after Dispose fails in managed code instead of
 * reaching native code. Explicit disposal or the finalizer passes the pointer to
 * MetaDataAdapter_Destruct once and then zeroes it.
 */
using System;
using System.Runtime.InteropServices;

namespace Manhattan
{
  public class MetaData: IDisposable, INativeReference
  {
    /// <summary>
    /// All entry points use the Cdecl convention, and the instance ones take the pointer held in
    /// self as their first argument.
    /// </summary>
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void MetaDataAdapter_Destruct(IntPtr self);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr MetaDataAdapter_Invalid();
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr MetaDataAdapter_FromSettings(IntPtr i_settings);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr MetaDataAdapter_FromFile(string i_filePath);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr MetaDataAdapter_FromJsonString(string i_jsonString);
    /// <summary>
    /// U1 reads the native return as a single byte, and any nonzero byte becomes true.
    /// </summary>
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static extern bool MetaDataAdapter_IsValid(IntPtr self);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr MetaDataAdapter_GetGameVersion(IntPtr self);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr MetaDataAdapter_GetProfileName(IntPtr self);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern uint MetaDataAdapter_GetBundleVersion(IntPtr self);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr MetaDataAdapter_GetBundleVersionRevision(IntPtr self);
    /// <summary>
    /// Native code fills both ref arguments: arrayItems with the address of a pointer array and
    /// size with its element count.
    /// </summary>
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void MetaDataAdapter_GetAssets(IntPtr self, ref IntPtr arrayItems, ref int size);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void MetaDataAdapter_GetAssets_DeleteMemory(IntPtr arrayItems);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void MetaDataAdapter_AddAsset(IntPtr self, IntPtr i_asset);

    #region PrivateMembers
    /// <summary>
    /// IntPtr.Zero here means released; every exposed method checks for that value.
    /// </summary>
    [DoNotSerialize]
    private IntPtr self;
    /// <summary>
    /// Set once Dispose2 has run, so later Dispose or finalizer calls do nothing.
    /// </summary>
    private bool disposed = false;

    [DoNotSerialize]
    IntPtr INativeReference.Self
    {
      get { return self; }
    }
    #endregion // PrivateMembers

    #region DisposeManagedResources
    /// <summary>
    /// Raised only on explicit disposal and before CloseHandle, so subscribers still see a live
    /// pointer.
    /// </summary>
    protected event Action Disposing;
    #endregion // DisposeManagedResources

    #region PrivateConstructors
    /// <summary>
    /// Stores the pointer without a zero check; the static factories filter out zero before they
    /// call this.
    /// </summary>
    internal MetaData(IntPtr _self)
    {
      InitSelf(_self);
    }
    internal void InitSelf(IntPtr _self)
    {
      self = _self;
    }
    #endregion // PrivateConstructors

    #region PrivateMethods
    internal IntPtr GetCPlusPlusInstance()
    {
      return self;
    }
    /// <summary>
    /// The zero check makes a second call harmless, and resetting self makes the exposed methods
    /// throw from then on.
    /// </summary>
    private void CloseHandle()
    {
      if (self != IntPtr.Zero)
      {
        MetaDataAdapter_Destruct(self);
        self = IntPtr.Zero;
      }
    }
    #endregion // PrivateMethods

    #region IDisposable
    /// <summary>
    /// The pointer is already released at this point, so the finalizer is suppressed.
    /// </summary>
    void IDisposable.Dispose()
    {
      Dispose2(true);
      GC.SuppressFinalize(this);
    }

    public void Dispose()
    {
      ((IDisposable)this).Dispose();
    }

    /// <summary>
    /// disposing is true from Dispose and false from the finalizer. Only the true path raises
    /// Disposing, because other managed objects may already be finalized during finalization.
    /// </summary>
    protected virtual void Dispose2(bool disposing)
    {
      if (!disposed)
      {
        if (disposing)
        {
          // Dispose managed resources
          var handler = Disposing;
          // The event is read into a local first, so removing the last subscriber between the
          // check and the call cannot lead to invoking null.
          if (handler != null)
          {
            handler();
          }
        }
        CloseHandle();
        disposed = true;
      }
    }

    /// <summary>
    /// Runs only if Dispose was never called, and it releases the pointer without raising
    /// Disposing.
    /// </summary>
    ~MetaData()
    {
      Dispose2(false);
    }
    #endregion // IDisposable

    #region ExposedMethods
    public static MetaData Invalid()
    {
      IntPtr cPlusPlusReturn = new IntPtr();
      cPlusPlusReturn = MetaDataAdapter_Invalid();

      if(cPlusPlusReturn == IntPtr.Zero)
      {
          return null;
      }
      return new MetaData(cPlusPlusReturn);
    }
    /// <summary>
    /// A null i_settings throws NullReferenceException when its handle is read, before any native
    /// call.
    /// </summary>
    public static MetaData FromSettings(Settings i_settings)
    {
      IntPtr cPlusPlusReturn = new IntPtr();
      cPlusPlusReturn = MetaDataAdapter_FromSettings(i_settings.GetCPlusPlusInstance());

      if(cPlusPlusReturn == IntPtr.Zero)
      {
          return null;
      }
      return new MetaData(cPlusPlusReturn);
    }
    /// <summary>
    /// The path goes to native code unchanged; the only result checked here is a zero pointer,
    /// which becomes null.
    /// </summary>
    public static MetaData FromFile(string i_filePath)
    {
      IntPtr cPlusPlusReturn = new IntPtr();
      cPlusPlusReturn = MetaDataAdapter_FromFile(i_filePath);

      if(cPlusPlusReturn == IntPtr.Zero)
      {
          return null;
      }
      return new MetaData(cPlusPlusReturn);
    }
    public static MetaData FromJsonString(string i_jsonString)
    {
      IntPtr cPlusPlusReturn = new IntPtr();
      cPlusPlusReturn = MetaDataAdapter_FromJsonString(i_jsonString);

      if(cPlusPlusReturn == IntPtr.Zero)
      {
          return null;
      }
      return new MetaData(cPlusPlusReturn);
    }
    public bool IsValid()
    {
      if(((INativeReference)this).Self == IntPtr.Zero)
      {
          throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
      }
      bool cPlusPlusReturn = false;
      cPlusPlusReturn = MetaDataAdapter_IsValid(((INativeReference)this).Self);
      return cPlusPlusReturn;
    }
    public string GetGameVersion()
    {
      if(((INativeReference)this).Self == IntPtr.Zero)
      {
          throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
      }
      string cPlusPlusReturn = null;
      // PtrToStringAnsi reads bytes up to the first null as ANSI text and returns null for a zero
      // pointer.
      cPlusPlusReturn = Marshal.PtrToStringAnsi(MetaDataAdapter_GetGameVersion(((INativeReference)this).Self));
      return cPlusPlusReturn;
    }
    public string GetProfileName()
    {
      if(((INativeReference)this).Self == IntPtr.Zero)
      {
          throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
      }
      string cPlusPlusReturn = null;
      cPlusPlusReturn = Marshal.PtrToStringAnsi(MetaDataAdapter_GetProfileName(((INativeReference)this).Self));
      return cPlusPlusReturn;
    }
    public uint GetBundleVersion()
    {
      if(((INativeReference)this).Self == IntPtr.Zero)
      {
          throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
      }
      uint cPlusPlusReturn = 0;
      cPlusPlusReturn = MetaDataAdapter_GetBundleVersion(((INativeReference)this).Self);
      return cPlusPlusReturn;
    }
    public string GetBundleVersionRevision()
    {
      if(((INativeReference)this).Self == IntPtr.Zero)
      {
          throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
      }
      string cPlusPlusReturn = null;
      cPlusPlusReturn = Marshal.PtrToStringAnsi(MetaDataAdapter_GetBundleVersionRevision(((INativeReference)this).Self));
      return cPlusPlusReturn;
    }
    public AssetInfo[] GetAssets()
    {
      if(((INativeReference)this).Self == IntPtr.Zero)
      {
          throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
      }
      int returnSize = 0;
      IntPtr returnData = new IntPtr();
      MetaDataAdapter_GetAssets(((INativeReference)this).Self, ref returnData, ref returnSize);
      // A negative returnSize would make this allocation throw OverflowException.
      IntPtr[] cPlusPlusReturn = new IntPtr[returnSize];
      // The pointers are copied out before the buffer goes to the delete call, so nothing reads
      // the buffer afterwards. For example, with returnSize 3, three IntPtr values are read.
      Marshal.Copy(returnData, cPlusPlusReturn, 0, returnSize);
      MetaDataAdapter_GetAssets_DeleteMemory(returnData);
      AssetInfo[] tmpArray = new AssetInfo[returnSize];
      // Each element pointer gets its own AssetInfo wrapper; a returnSize of 0 yields an empty
      // array, not null.
      for(int i = 0; i < returnSize; i++)
      {
         tmpArray[i] = new AssetInfo(cPlusPlusReturn[i]);
      }
      return tmpArray;
    }
    public void AddAsset(AssetInfo i_asset)
    {
      if(((INativeReference)this).Self == IntPtr.Zero)
      {
          throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
      }
      // A null i_asset throws NullReferenceException when its handle is read, before the native
      // call.
      MetaDataAdapter_AddAsset(((INativeReference)this).Self, i_asset.GetCPlusPlusInstance());
    }
    #endregion // ExposedMethods
  };
}
