/*
 * Collects bar values, each tagged with a category and an x label, and writes them as chart JSON.
 * The output has one dataset per category, in first-seen order, each holding its y values and
 * per-bar colors. After the datasets come the x labels, then the options text and the chart type.
 * A label is skipped only when it equals the one just before it. Values must therefore be added
 * grouped by x, with categories in the same order in each group, for dataset entries to line up
 * with labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Newtonsoft.Json;
using System.Windows.Forms;

namespace QuantAnalyzer.Stats
{
    // Bar chart extend XY charts for use case where X is string instead of double or DateTime
    public class BarChart : AbstractXYChart
    {
        /// <summary>
        /// Holds one bar: name selects the dataset, x is the group label, and y is the height.
        /// </summary>
        private class CategoryValue
        {
            public string name;
            public IComparable x;
            public decimal y;
            public CategoryValue(string name, IComparable x, decimal y) {
                this.name = name;
                this.x = x;
                this.y = y;
            }
        }

        /// <summary>
        /// Keeps insertion order, and toJSON relies on that order for both data and labels.
        /// </summary>
        List<CategoryValue> values = new List<CategoryValue>();
        /// <summary>
        /// Holds category names in first-seen order, which fixes the order of datasets in the
        /// output.
        /// </summary>
        List<string> categories = new List<string>();
        /// <summary>
        /// Colors set here override the sign-based and default coloring for every bar of the
        /// category.
        /// </summary>
        Dictionary<string, string> categoryColors = new Dictionary<string, string>();

        public BarChart():base("bar") {
        }

        // x is the label of the bar group.
        public void addValue(string name, IComparable x, decimal y) {
            CategoryValue cValue = new CategoryValue(name, x, y);
            values.Add(cValue);
            // A linear search, so each distinct name is added once. Repeat values of a known
            // category only append to values.
            if (!categories.Contains(name)) {
                categories.Add(name);
            }
        }

        /// <summary>
        /// Set color for a category.
        /// </summary>
        public void setCategoryColor(string name, string color) {
            // A later call for the same name replaces the earlier color.
            if (categoryColors.ContainsKey(name)) {
                categoryColors.Remove(name);
                categoryColors.Add(name, color);
            }  else {
                categoryColors.Add(name, color);
            }
        }

        /// <summary>
        /// Writes through a JsonTextWriter into a StringWriter over big, so the writer's output and
        /// direct Append calls land in the same builder.
        /// </summary>
        public override string toJSON() {
            StringBuilder big = new StringBuilder();
            using (JsonWriter writer = new JsonTextWriter(new StringWriter(big))) {
                writer.Formatting = Newtonsoft.Json.Formatting.Indented;
                writer.WritePropertyName("data");
                writer.WriteStartObject();
                writer.WritePropertyName("datasets");
                writer.WriteStartArray();
                // For each category, the values list is scanned twice: once for y values and once
                // for colors. Both passes select the same items in the same order, so colors line
                // up with data.
                for (int i = 0; i < categories.Count; i++) {
                    string category = categories[i];
                    writer.WriteStartObject();
                    writer.WritePropertyName("label");
                    writer.WriteValue(category);
                    writer.WritePropertyName("data");
                    writer.WriteStartArray();
                    for (int j = 0; j < values.Count(); j++) {
                        CategoryValue cValue = values[j];
                        if (cValue.name.Equals(category)) {
                            // y is a decimal, converted to double before being passed to d2.
                            writer.WriteValue(d2(Convert.ToDouble(cValue.y)));
                        }
                    }
                    writer.WriteEndArray();
                    writer.WritePropertyName("backgroundColor");
                    writer.WriteStartArray();
                    for (int j = 0; j < values.Count(); j++) {
                        CategoryValue cValue = values[j];
                        if (cValue.name.Equals(category)) {
                            // Precedence is an explicit category color first, then green or red by
                            // sign when invertIfNegative is on, else blue. A y of 0 counts as
                            // green. For example, y = -3 with inversion on gives red.
                            if (categoryColors.ContainsKey(category)) {
                                writer.WriteValue(categoryColors[category]);
                            } else if (invertIfNegative) {
                                writer.WriteValue(Convert.ToDouble(cValue.y) >= 0 ? ChartsConst.COLOR_GREEN : ChartsConst.COLOR_RED);
                            } else {
                                writer.WriteValue(ChartsConst.COLOR_BLUE);
                            }
                        }
                    }
                    writer.WriteEndArray();
                    writer.WriteEndObject();
                }
                writer.WriteEndArray();
                writer.WritePropertyName("labels");
                writer.WriteStartArray();
                // Labels are deduplicated only against the previous value. For example, x values
                // A, A, B, A produce the labels A, B, A.
                string previousX = "";
                for (int i = 0; i < values.Count(); i++) {
                    CategoryValue value = values[i];
                    if (!previousX.Equals(value.x.ToString())) {
                        writer.WriteValue(value.x.ToString());
                    }
                    previousX = value.x.ToString();
                }
                writer.WriteEndArray();
                writer.WriteEndObject();

                // The comma and the options text are appended straight to the builder, so the JSON
                // writer neither sees nor checks them.
                big.Append(",");
                writer.WritePropertyName("options");
                writer.WriteStartObject();
                big.Append(getOptions());
                writer.WriteEndObject();

                big.Append(",");
                writer.WritePropertyName("type");
                writer.WriteValue(type);
            }
            return big.ToString();
        }
    }
}
