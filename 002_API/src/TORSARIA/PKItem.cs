/*
 * Wraps a PrimaryKey with edit-state flags and an optional data payload, and pairs a key with a
 * display value. An item counts as new only while its key is null.
 */
namespace TORSARIA;

public class PKItem<T> : IPKItem<T> where T : PrimaryKey
{
    public PKItem()
    { }

    public PKItem(T inKey)
    {
        Key = inKey;
    }

    public T Key { get; set; }

    /// <summary>
    /// Derived from Key rather than stored, so assigning any key makes the item stop being new.
    /// </summary>
    public bool New
    {
        get
        {
            return Key == null;
        }
    }

    public bool Changed { get; set; }
    public bool Deleted { get; set; }
}

public class PKItem<T, D> : PKItem<T> where T : PrimaryKey
{
    public PKItem()
    { }

    public PKItem(T inKey) : base(inKey)
    {
        this.Key = inKey;
    }

    public D Data { get; set; }
}

public class PKValue<D, T> where T : PrimaryKey
{
    public T Key { get; set; }
    public D Value { get; set; }

    protected PKValue()
    { }

    public PKValue(T inKey, D inValue)
    {
        Key = inKey;
        Value = inValue;
    }

    public PKValue(PKValue<D, T> inValue)
    {
        Key = inValue.Key;
        Value = inValue.Value;
    }

    /// <summary>
    /// A null Value gives an empty string.
    /// </summary>
    public override string ToString()
    {
        return Value?.ToString() ?? "";
    }
}
