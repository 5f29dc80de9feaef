// Stand-in for UniRx's Unit (the value of a signal that carries no data).
namespace UniRx
{
    public struct Unit
    {
        public static Unit Default
        {
            get { return default(Unit); }
        }
    }
}
