/// <summary>
/// Holds two plain, mutable integer indices with no validation or defaults beyond zero.
/// </summary>
public class IndexPair
{
    public int Primary;

    public int Secondary;
}
