/// <summary>
/// Orders keys ascending and never answers "equal", so a sorted list can hold equal keys.
/// </summary>
public class DuplicateKeyComparer<T> : System.Collections.Generic.IComparer<T> where T : System.IComparable<T>
{
    public int Compare(T a, T b)
    {
        int result = a.CompareTo(b);
        return result == 0 ? 1 : result;
    }
}
