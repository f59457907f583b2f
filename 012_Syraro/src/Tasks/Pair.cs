namespace Syraro.Tasks
{
    /// <summary>
    /// Two values carried as one, such as a monitor's number and the text its menu entry shows.
    /// A menu header that holds a pair shows the second value.
    /// </summary>
    public class Pair<TFirst, TSecond>
    {
        public Pair(TFirst first, TSecond second)
        {
            First = first;
            Second = second;
        }

        public TFirst First { get; private set; }
        public TSecond Second { get; private set; }

        public override string ToString()
        {
            return Second == null ? string.Empty : Second.ToString();
        }
    }
}
