using System;
using System.Text;
using Newtonsoft.Json;
using System.IO;

namespace QuantAnalyzer.Stats
{
    public abstract class AbstractChart
    {
        public String type;

        public String title; // chart title
        public bool showLegend; // defines if the chart should display its legend

        public bool xAxisTicksDurationInMS;

        public abstract String toJSON();

        public AbstractChart(String type)
        { // "bar", "radar", "doughnut", "line", ...
            this.type = type;
        }

        /// <summary>
        /// Forces '.' as the decimal separator so locales using ',' still give valid numbers for
        /// JavaScript.
        /// </summary>
        public static String d2(double value)
        {
            return value.ToString("0.##").Replace(',', '.');
        }

        /// <summary>
        /// Writes a list of option properties without outer braces, so the caller must wrap it. The
        /// commas appended directly to the builder separate properties that the writer itself does
        /// not separate. The title object gets "display" and, when title is set, its "text".
        /// </summary>
        public String getOptions()
        {
            StringBuilder builder = new StringBuilder();

            using (JsonWriter jsonWriter = new JsonTextWriter(new StringWriter(builder)))
            {
                jsonWriter.Formatting = Formatting.Indented;

                jsonWriter.WritePropertyName("xAxisTicksDurationInMS");
                jsonWriter.WriteValue(this.xAxisTicksDurationInMS);

                jsonWriter.WritePropertyName("animation");
                jsonWriter.WriteValue(false);

                jsonWriter.WritePropertyName("title");
                jsonWriter.WriteStartObject();
                {
                    if (this.title != null)
                    {
                        jsonWriter.WritePropertyName("display");
                        jsonWriter.WriteValue(this.title != null);
                        jsonWriter.WritePropertyName("text");
                        jsonWriter.WriteValue(this.title);
                    }
                    else
                    {
                        jsonWriter.WritePropertyName("display");
                        jsonWriter.WriteValue(false);
                    }
                }
                jsonWriter.WriteEndObject();
                builder.Append(",");

                jsonWriter.WritePropertyName("legend");  // legend is a chart plugin
                jsonWriter.WriteStartObject();
                {

                    jsonWriter.WritePropertyName("display"); // = chart.options.legend
                    jsonWriter.WriteValue(this.showLegend);

                    jsonWriter.WritePropertyName("position");
                    jsonWriter.WriteValue("bottom");

                    jsonWriter.WritePropertyName("labels");
                    jsonWriter.WriteStartObject();
                    {
                        jsonWriter.WritePropertyName("fontSize");
                        jsonWriter.WriteValue(10);

                        jsonWriter.WritePropertyName("boxWidth");
                        jsonWriter.WriteValue(15);
                    }
                    jsonWriter.WriteEndObject();
                }
                jsonWriter.WriteEndObject();
                builder.Append(",");

                jsonWriter.WritePropertyName("responsive"); // allow the chart to get resized -> yes/no
                jsonWriter.WriteValue(true);

                jsonWriter.WritePropertyName("maintainAspectRatio");    // forces to maintain the aspect ratio defined in the "aspectRatio"
                                                                        // properties hierarchy but allows, whenever "responsive" is true, updating of chart-width/chart-height
                jsonWriter.WriteValue(false);
            }

            return builder.ToString();
        }

    }
}
