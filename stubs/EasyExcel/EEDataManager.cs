// Stand-in for EasyExcel's EEDataManager: reads the shipped tab-separated tables (Resources/EasyExcel/<row type>.txt,
// a header row of field names, then one row a line) into the EasyExcelGenerated row types and finds rows by id.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace EasyExcel
{
    public class EEDataManager
    {
        readonly Dictionary<Type, Dictionary<int, object>> tables = new Dictionary<Type, Dictionary<int, object>>();

        public EEDataManager(object settings)
        {
        }

        public void Load()
        {
            foreach (Type type in typeof(EEDataManager).Assembly.GetTypes())
            {
                if (type.Namespace != "EasyExcelGenerated")
                {
                    continue;
                }
                var rows = new Dictionary<int, object>();
                string[] lines = Resources.Load<TextAsset>("EasyExcel/" + type.Name).text.Replace("\r", "").Split('\n');
                string[] head = lines[0].Split('\t');
                for (int i = 1; i < lines.Length; i++)
                {
                    if (lines[i] == "")
                    {
                        continue;
                    }
                    string[] cells = lines[i].Split('\t');
                    object row = Activator.CreateInstance(type);
                    for (int c = 0; c < head.Length; c++)
                    {
                        FieldInfo f = type.GetField(head[c]);
                        f.SetValue(row, Convert.ChangeType(cells[c], f.FieldType, CultureInfo.InvariantCulture));
                    }
                    rows[(int)type.GetField("id").GetValue(row)] = row;
                }
                tables[type] = rows;
            }
        }

        public T Get<T>(int key)
        {
            return tables[typeof(T)].TryGetValue(key, out object row) ? (T)row : default(T);
        }
    }
}
