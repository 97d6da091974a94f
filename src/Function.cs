using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace MyLife
{
    /// <summary>
    /// A call named by data: a method and its arguments as strings, as in
    /// {"Method": "AgeAbove", "Para": ["18"]}. Enums are written by name, Vector2Int as "x,y",
    /// two-field paras as "a|b"; optional arguments left out take their defaults.
    /// </summary>
    public class Function<T>
    {
        public string Method;
        public List<string> Para;

        private Type m_Type;

        public Function()
        {
        }

        public Function(Type type, string method, List<string> para)
        {
            m_Type = type;
            Method = method;
            Para = para;
        }

        public bool IsNull()
        {
            return string.IsNullOrEmpty(Method);
        }

        /// <summary>
        /// Calls Method on the type given to the constructor, else on the target's type, else (null
        /// target) on Influence, whose effects are static.
        /// </summary>
        public T Invoke(object target)
        {
            var type = m_Type ?? target?.GetType() ?? typeof(Influence);
            int count = Para == null ? 0 : Para.Count;
            var method = type.GetMethods().FirstOrDefault(m => m.Name == Method && m.GetParameters().Length >= count);
            if (method == null)
            {
                throw new MissingMethodException(type.Name, Method);
            }

            var args = method.GetParameters()
                .Select((p, i) => i < count ? Parse(Para[i], p.ParameterType) : p.DefaultValue).ToArray();
            return (T)method.Invoke(method.IsStatic ? null : target, args);
        }

        private static object Parse(string value, Type type)
        {
            if (type == typeof(string))
            {
                return value;
            }

            if (type.IsEnum)
            {
                return Enum.Parse(type, value);
            }

            if (type.IsPrimitive)
            {
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }

            if (type == typeof(Vector2Int))
            {
                var xy = value.Split(',');
                return new Vector2Int(int.Parse(xy[0]), int.Parse(xy[1]));
            }

            if (type == typeof(SickPara))
            {
                return new SickPara { Sick = value };
            }

            if (type == typeof(AddictionPara))
            {
                return new AddictionPara { Addiction = value };
            }

            var pair = value.Split('|');
            if (type == typeof(CarPara))
            {
                return new CarPara { Brand = pair[0], Car = pair[1] };
            }

            if (type == typeof(RealEstatePara))
            {
                return new RealEstatePara { Developers = pair[0], RealEstate = pair[1] };
            }

            if (type == typeof(JobPara))
            {
                return new JobPara { Company = pair[0], Job = pair[1] };
            }

            throw new NotSupportedException(type.Name);
        }
    }
}
