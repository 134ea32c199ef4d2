/*
 * Holds time series and writes them as scatter chart JSON text: one dataset per series, each point
 * an x/y object, followed by options from getOptions and the chart type.
 */
using System.Text;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace QuantAnalyzer.Stats {
	
	public class ScatterChart : AbstractChart {

		private List<TimeSeries> seriesCollection = new List<TimeSeries>();
		
		public ScatterChart() : base("scatter") {
		}

		public void addSeries(TimeSeries series) {
			seriesCollection.Add(series);
		}

		public TimeSeries getSeries(int index) {
			return seriesCollection[index];
		}

		/// <summary>
		/// Returns the list itself, so changes made through it show in the next toJSON.
		/// </summary>
		public List<TimeSeries> getSeriesCollection() {
			return seriesCollection;
		}

		//presents contents of datasets
		public override string toJSON() {
			StringBuilder sb = new StringBuilder();
			System.IO.StringWriter sw = new System.IO.StringWriter(sb);
			using(JsonWriter writer = new JsonTextWriter(sw)) {
				writer.Formatting = Formatting.Indented;

				writer.WritePropertyName("data");
				writer.WriteStartObject();
				writer.WritePropertyName("datasets");
				writer.WriteStartArray();

				for (int i = 0; i < seriesCollection.Count; i++) {
					writer.WriteStartObject();
					TimeSeries series = seriesCollection[i];
					// A series with no color leaves both colour properties out.
					if (series.color != null) {
						writer.WritePropertyName("borderColor");
						writer.WriteValue(series.color);
						writer.WritePropertyName("backgroundColor");
						writer.WriteValue(series.color);
					}
					writer.WritePropertyName("borderWidth");
					writer.WriteValue(0.5);

					writer.WritePropertyName("data");
					writer.WriteStartArray();
					for (int j = 0; j < series.values.Count; j++) {
						writer.WriteStartObject();
						// Each stored value must be an XYValue or the cast throws;
						// TimeSeries.addValue adds only those.
						XYValue value = (XYValue)series.values[j];
						writer.WritePropertyName("x");
						writer.WriteValue(value.x);
						writer.WritePropertyName("y");
						// y is written as a string with commas turned into dots, as in PieChart; x
						// is written unchanged.
						writer.WriteValue(value.y.ToString().Replace(',', '.'));
						writer.WriteEndObject();
					}
					writer.WriteEndArray();

					writer.WritePropertyName("fill");
					writer.WriteValue("start");
					writer.WritePropertyName("label");
					writer.WriteValue(series.name);
					writer.WritePropertyName("lineTension");
					writer.WriteValue(0);
					writer.WriteEndObject();
				}

				writer.WriteEndArray();
				writer.WriteEndObject();//data

				// Appended straight into the StringBuilder the writer uses, so it sits between the
				// data and options entries; the output has no outer braces.
				sb.Append(",");
				writer.WritePropertyName("options");
				writer.WriteStartObject();
				sb.Append(getOptions());
				writer.WriteEndObject();

				sb.Append(",");
				writer.WritePropertyName("type");
				writer.WriteValue(type);

			}
			return sb.ToString();
		}


	}

}
