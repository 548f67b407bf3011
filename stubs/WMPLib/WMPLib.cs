// Stand-in for Windows Media Player's interop assembly (WMPLib), which does not exist off Windows.
// It holds only the members that SyvaRel calls; no media is played.
namespace WMPLib
{
    public interface IWMPPlayer
    {
        void close();
    }

    public class WindowsMediaPlayer : IWMPPlayer
    {
        public void close()
        {
        }
    }
}
