// Stand-in for UniRx's Unit (the value of a signal that carries no data); converts to and from System.Reactive.Unit.
namespace UniRx
{
    public struct Unit
    {
        public static Unit Default
        {
            get { return default(Unit); }
        }

        public static implicit operator System.Reactive.Unit(Unit unit)
        {
            return System.Reactive.Unit.Default;
        }

        public static implicit operator Unit(System.Reactive.Unit unit)
        {
            return Default;
        }
    }
}
