/*
 * Declares a cloning contract and an ordered dictionary whose entries can also be read, inserted
 * and removed by position.
 */
using System.Collections;

namespace Amazon.MissingTypes
{
    public interface ICloneable
    {
        object Clone();
    }

    public interface IOrderedDictionary : IDictionary, IEnumerable, ICollection
    {
        object this[int index] { get; set; }

        new IDictionaryEnumerator GetEnumerator();

        void Insert(int index, object key, object value);

        void RemoveAt(int index);
    }
}
