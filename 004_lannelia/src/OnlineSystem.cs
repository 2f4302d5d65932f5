using reactor;

namespace lannelia
{
  /// <summary>
  /// Managed view of a native online-service object; it only forwards the native pointer to
  /// NativeReference.
  /// </summary>
  public class OnlineSystem : NativeReference
  {
    /// <summary>
    /// The pointer is passed through unchanged; this class adds no checks of its own.
    /// </summary>
    public OnlineSystem(System.IntPtr _self) : base(_self)
    {
    }
  }
} // namespace oizys
