/*
 * Reads one food entry from an XmlReader placed on its opening element. Name, serving size and
 * image name come from the attributes of an Overview element, and the nutrition values from the
 * attributes of a Serving element. Other attributes are ignored. Reading stops at the first end
 * element, so the child elements are expected to be empty. The caller gets the reader back on that
 * closing tag.
 */
using UnityEngine;
using System.Globalization;
using System.Xml;

public class Food
{
    public string Name;
    public string ServingSize;
    public string ImageName;

    public float Calories;
    public float Fat;
    public float Protein;
    public float Carbs;
    public float Sugars;
    public float Fiber;
    public float Vitamins;
 
    public void Read(XmlReader reader)
    {
        while (reader.Read())
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    // Elements other than Overview and Serving are passed over without error.
                    if (reader.Name == "Overview")
                    {
                        // MoveToNextAttribute puts the reader on each attribute in turn, so
                        // reader.Name and reader.Value here refer to the attribute, not the
                        // element.
                        while (reader.MoveToNextAttribute())
                        {
                            if (reader.Name == "name")
                            {
                                Name = reader.Value;
                            }
                            else if (reader.Name == "servingSize")
                            {
                                ServingSize = reader.Value;
                            }
                            else if (reader.Name == "imageName")
                            {
                                ImageName = reader.Value;
                            }
                        }
                    }
                    else if (reader.Name == "Serving")
                    {
                        while (reader.MoveToNextAttribute())
                        {
                            if (reader.Name == "calories")
                            {
                                // The invariant culture means a decimal point is expected whatever
                                // the device locale. On a bad value, TryParse sets the field to 0
                                // rather than keeping its old value.
                                float.TryParse(reader.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out Calories);
                            }
                            else if (reader.Name == "fat")
                            {
                                float.TryParse(reader.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out Fat);
                            }
                            else if (reader.Name == "protein")
                            {
                                float.TryParse(reader.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out Protein);
                            }
                            else if (reader.Name == "carbs")
                            {
                                float.TryParse(reader.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out Carbs);
                            }
                            else if (reader.Name == "sugars")
                            {
                                float.TryParse(reader.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out Sugars);
                            }
                            else if (reader.Name == "fiber")
                            {
                                float.TryParse(reader.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out Fiber);
                            }
                            else if (reader.Name == "vitamins")
                            {
                                float.TryParse(reader.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out Vitamins);
                            }
                        }
                    }
                    break;
                case XmlNodeType.EndElement:
                    return;
            }
        }
    }
}
