/*
 * Base for HTML overview reports. loadTemplate reads the template file into templateOrig, and
 * reset clears the collected values and restores the working template. A subclass's drawValues
 * fills values through the replace helpers, under keys prefixed "Label_", "Value_" and "Class_".
 * print then substitutes them into the template. The calls must come in that order: template stays
 * null until reset runs after loadTemplate.
 */
using System;
using System.Collections.Generic;

namespace QuantAnalyzer.Stats
{
    public abstract class OverviewTemplate
    {
        protected static String NA = "N/A";
        private String name = "?";
        private String screenshotName;
        private String htmlTemplateName;
        private String htmlTemplatePath;
        protected String template;
        protected String templateOrig;
        /// <summary>
        /// Placeholder values keyed by prefix plus constant, for example "Value_" + constant.
        /// </summary>
        private Dictionary<String, String> valuesMap = new Dictionary<string, string>();

        public abstract String drawValues(ResultsGroup strategyResult, String resultKey, StatsTypeCombination combination);

        public String getName()
        {
            return name;
        }

        public void setName(String name)
        {
            this.name = name;
        }

        public String getScreenshotName()
        {
            return screenshotName;
        }

        public void setScreenshotName(String screenshotName)
        {
            this.screenshotName = screenshotName;
        }
        
        public String getHtmlTemplateName()
        {
            return htmlTemplateName;
        }

        public String getHtmlTemplatePath()
        {
            return htmlTemplatePath;
        }

        public void setHtmlTemplateName(String htmlTemplateName)
        {
            this.htmlTemplateName = htmlTemplateName;
        }

        public void setHtmlTemplatepath(String htmlTemplatePath)
        {
            this.htmlTemplatePath = htmlTemplatePath;
        }

        public override string ToString()
        {
            return name;
        }

        public void loadTemplate()
        {
            try
            {
                // The path is joined with a backslash separator.
                String path = htmlTemplatePath + "\\" + htmlTemplateName;
                templateOrig = SQUtils.fileToString(path);
            }
            catch (Exception e)
            {
                // The original exception is kept as the inner exception, and the message names the
                // template file.
                throw new Exception("Unable to read template file. " + htmlTemplateName, e);
            }
        }

        public void reset()
        {
            valuesMap.Clear();
            template = templateOrig;
        }

        public String print()
        {
            return StrSubstitutor.replace(template, valuesMap);
        }

        /// <summary>
        /// Formats with d2 and appends a unit by PL type. For example, 12.5 with the money type
        /// gives "12.5 $". Type 0 gets no unit, and an unknown type gets its numeric code appended.
        /// </summary>
        public String d2WithPlType(double value, sbyte plType)
        {
            String valueStr = d2(value);
            switch (plType)
            {
                case PlTypes.Money:
                    return valueStr + " $";
                case PlTypes.Percent:
                    // The percent type is shown with a percent sign.
                    return valueStr + " %";
                case PlTypes.Pips:
                    return valueStr + " pips";
                case 0:
                    return valueStr;
                default:
                    return valueStr + " " + plType;
            }
        }

        public String d2(double value)
        {
            // Up to two decimals with trailing zeros dropped: 3.10 gives "3.1" and 2.0 gives "2".
            // The decimal separator follows the current culture.
            return value.ToString("0.##");
        }

        protected void replace(String constant, String label, String value)
        {
            replace(constant, label, value, null);
        }

        /// <summary>
        /// Dictionary.Add throws on an existing key, so each constant can be set only once between
        /// resets.
        /// </summary>
        protected void replace(String constant, String label, String value, String cssClass)
        {
            if (cssClass != null)
            {
                valuesMap.Add("Class_" + constant, cssClass);
            }
            valuesMap.Add("Label_" + constant, label);
            valuesMap.Add("Value_" + constant, value);
        }

        protected void replaceLabel(String constant, String label)
        {
            // Unlike replace, which stores the label as given, this passes it through L.t first.
            valuesMap.Add("Label_" + constant, L.t(label));
        }

        protected void replaceValue(String constant, String value)
        {
            replaceValue(constant, value, null);
        }

        protected void replaceValue(String constant, String value, String cssClass)
        {
            if (cssClass != null)
            {
                valuesMap.Add("Class_" + constant, cssClass);
            }
            valuesMap.Add("Value_" + constant, value);
        }
    }
}
