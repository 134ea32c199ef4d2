/*
 * Collects labelled, coloured pie sections and writes them as chart JSON text. toJSON emits a data
 * entry with one dataset, whose value and colour arrays line up with the labels array by section
 * order, then options taken from getOptions, then the chart type.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace QuantAnalyzer.Stats {

	public class PieChart : AbstractChart {

		private List<Section> sections = new List<Section>();

		public PieChart() : base("pie") {
		}

		public void addValue(string label, decimal value, string color) {
			Section section = new Section(label, value, color);
			sections.Add(section);
		}

		/// <summary>
		/// Returns the first section whose label equals the given one, or null; addValue allows
		/// duplicate labels, so later ones are never found here.
		/// </summary>
		public PieChart.Section getSectionByLabel(string label) {
			for (int i = 0; i < sections.Count; ++i) {
				PieChart.Section section = sections[i];
				if (section.label.Equals(label)) {
					return section;
				}
			}
			return null;
		}

		//returns JSON object for actual chart data
		public override string toJSON() {
			StringBuilder sb = new StringBuilder();
			System.IO.StringWriter sw = new System.IO.StringWriter(sb);
			// The writer and the direct Append calls fill one StringBuilder, so the commas and the
			// getOptions text land between the writer's tokens as the calls run; the result has no
			// outer braces.
			using(JsonWriter writer = new JsonTextWriter(sw)) {
				writer.Formatting = Formatting.Indented;

				writer.WritePropertyName("data");
				writer.WriteStartObject();
				writer.WritePropertyName("datasets");
				writer.WriteStartArray();
				writer.WriteStartObject();

				writer.WritePropertyName("label");
				writer.WriteValue("");

				writer.WritePropertyName("data");
				writer.WriteStartArray();
				for (int i = 0; i < sections.Count; i++) {
					Section section = sections[i];
					// Values become strings with commas turned into dots, so a culture that
					// formats 12.5 as "12,5" still yields "12.5"; they are written as JSON
					// strings, not numbers.
					writer.WriteValue(section.value.ToString().Replace(',', '.'));
				}
				writer.WriteEndArray();

				writer.WritePropertyName("backgroundColor");
				writer.WriteStartArray();
				for (int i = 0; i < sections.Count; i++) {
					Section section = sections[i];
					writer.WriteValue(section.color);
				}
				writer.WriteEndArray();

				writer.WriteEndObject();
				writer.WriteEndArray();


				writer.WritePropertyName("labels");
				writer.WriteStartArray();
				for (int i = 0; i < this.sections.Count; i++) {
					Section section = sections[i];
					writer.WriteValue(section.label.Replace(',', '.'));
				}
				writer.WriteEndArray();

				writer.WriteEndObject(); //data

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

		public class Section {
			public string label;
			public decimal value;
			public string color;

			public Section(string label, decimal value, string color) {
				this.label = label;
				this.value = value;
				this.color = color;
			}
		}

	}

}
