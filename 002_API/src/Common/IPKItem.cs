/*
 * Contract for an item with a typed key that tracks whether it is new, changed or deleted.
 */
namespace TORSARIA
{
    public interface IPKItem<T> where T : PrimaryKey
    {
        T Key { get; set; }
        bool New { get; }
        bool Changed { get; set; }
        bool Deleted { get; set; }
    }
}
