// Stand-in for UniRx's FrameCountType: the frame phase a frame-driven observable runs in.
namespace UniRx
{
    public enum FrameCountType
    {
        Update,
    }
}
