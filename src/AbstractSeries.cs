using System.Collections;
using System.Windows.Forms;

namespace QuantAnalyzer.Stats
{
    /// <summary>A data set defined with x have to only increase but can stagnate.</summary>
    public abstract class AbstractSeries : ArrayList
    {
        public ArrayList values = new ArrayList();
        public string name;
        public string color;
        /// <summary>
        /// A capacity of -1 or 0 means the series has no size limit.
        /// </summary>
        public int capacity = -1;

        public AbstractSeries(string name)
        {
            this.name = name;
        }

        public AbstractSeries(string name, int capacity)
        {
            this.name = name;
            this.capacity = capacity;
        }

        /// <summary>
        /// Set value of an item at specified position.
        /// </summary>
        /// <param name="index"> The position in array.</param>
        new public XYValue this[int index]
        {
            // The cast throws InvalidCastException if the slot holds anything other than an
            // XYValue.
            get { return ((XYValue)base[index]); }
            set { base[index] = value; }
        }

        /// <summary>
        /// Clears the values list and the items added through Add.
        /// </summary>
        public void clear() {
            values.Clear();
            base.Clear();
        }

        /// <summary>
        /// This hides ArrayList.Add instead of overriding it, so a caller holding an ArrayList
        /// reference skips the capacity check.
        /// </summary>
        public new bool Add(object e) {
            base.Add(e);
            if (capacity > 0 && Count > capacity) {
                RemoveAt(0);
            }
            return true;
        }
    }

    public class XYValue
    {
        public object x;
        public decimal y;

        public XYValue(object x, decimal y) {
            this.x = x;
            this.y = y;
        }
    }
}
