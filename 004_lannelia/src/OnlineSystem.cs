using reactor;

namespace lannelia
{
  /// <summary>
  /// Managed view of a native online-service object; its handle code is in OnlineSystem.Native.cs.
  /// </summary>
  public partial class OnlineSystem
  {
    protected System.IntPtr Self { get { return self; } }
  }
} // namespace lannelia
