// Stand-in for UniRx's Unit: the value of a notification that carries no data.
namespace UniRx
{
    public struct Unit
    {
        public static readonly Unit Default = new Unit();

        public override string ToString() => "()";
    }
}
