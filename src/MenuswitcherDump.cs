/*
 * Shows an on-screen button that, when pressed, writes every public field of the Menuswitcher
 * found in the scene to a text file and to the log. Fields are sorted by name and tagged V for
 * value types, C for class types, or A for arrays, which also get their element type, length and
 * each element.
 */
using UnityEngine;
using System.IO;
using System;
using System.Reflection;

public class MenuswitcherDump : MonoBehaviour
{
    /// <summary>
    /// The {0} is replaced with the Menuswitcher object's name, so each named object gets its own
    /// file, relative to the working directory.
    /// </summary>
    string fileName = "Assets/scripts/AI/Data/Out/MenusitcherDump-{0}.txt";
    void OnGUI()
    {
        if (GUI.Button(new Rect(10, 10, 200, 30), "DumpTheMenuSwitcher!"))
        {
            DumpObject();
        }
    }

    private void DumpObject()
    {
        int written = 0;
        Menuswitcher ms = FindObjectOfType<Menuswitcher>();
        string finalFileName = String.Format(fileName, ms.name);
        if (File.Exists(finalFileName))
        {
            File.Delete(finalFileName);
        }
        using StreamWriter writer = File.CreateText(finalFileName);

        FieldInfo[] fields = typeof(Menuswitcher).GetFields();
        // Sorting by name gives the output a fixed field order.
        Array.Sort(fields, delegate(FieldInfo fieldInfo1, FieldInfo fieldInfo2)
        {
            return fieldInfo1.Name.CompareTo(fieldInfo2.Name);
        }
        );
        foreach (FieldInfo fi in fields)
        {
            if (fi.IsPublic)
            {
                string line = string.Empty;
                line += fi.Name + "\t";
                
                
                if (fi.FieldType.IsValueType)
                {
                    line += "V\t" + fi.GetValue(ms);
                }
                else if (fi.FieldType.IsArray)
                {
                    line += "A\t" + fi.GetValue(ms);
                    line += "\n";
                    // A null array field is dumped as an empty one.
                    Array a = (fi.GetValue(ms) as Array) ?? Array.CreateInstance(fi.FieldType.GetElementType(), 0);
                    line += "\t---ElementTypes: " + a.GetType().GetElementType().ToString();
                    line += "\n";
                    line += "\t---ArrayLength: " + a.Length;
                    line += "\n";
                    line += "\t---ArrayElements:";
                    line += "\n";
                    foreach (object o in a)
                    {
                        if (o != null)
                        {
                            line += "\t\t: " + o.ToString();
                            line += "\n";
                        }
                        else
                        {
                            // Null array elements are written as a marker line rather than
                            // skipped.
                            line += "\t\t *** MISSING REFERENCE ****\n";
                        }
                    }
                }
                else if (fi.FieldType.IsClass)
                {
                    line += "C\t"+fi.GetValue(ms);
                }
                else
                {
                    // Interface-typed fields and anything else that is neither a value type, an
                    // array nor a class only log a warning; their written line holds just the
                    // name.
                    Debug.LogWarning(fi.FieldType.BaseType);
                }
                Debug.Log(line);
                writer.WriteLine(line);
                // Counts fields, not text lines; an array field writes several lines but counts
                // once.
                written++;
            }
        }
        // The using declaration closes the writer too when an exception is thrown earlier.
        writer.Close();
        Debug.Log("wrote " + written + " lines to " + String.Format(fileName, ms.name));
    }
}
