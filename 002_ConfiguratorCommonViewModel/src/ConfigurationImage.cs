using System;
using System.Collections;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;

namespace Configurator.CommonViewModel
{
    /// <summary>
    /// A configuration object as a panel's memory holds it, for the plug-ins' Configurations() and
    /// LoadFromConfigurationDto(): what the XML file keeps (public read-write fields and properties,
    /// less [XmlIgnore]), in declaration order, little-endian. Numbers, enums and bools take their
    /// size; a string takes [MaxLength] UTF-16 characters (DefaultStringLength without it), zero
    /// padded (an erased character, 0xFFFF as never-written memory reads, ends it the same way); an
    /// array or list keeps the count it has on the object that is read into, so an image fits the
    /// object it came from; other classes are laid out the same way, field by field.
    /// </summary>
    public static class ConfigurationImage
    {
        public const int DefaultStringLength = 32;

        public static byte[] ToBytes(object configuration)
        {
            var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream))
            {
                Write(writer, configuration.GetType(), configuration, DefaultStringLength);
            }
            return stream.ToArray();
        }

        /// <summary>
        /// Reads the image into configuration, which must be of the type (and hold the array counts)
        /// that the image was made from.
        /// </summary>
        public static void FromBytes(byte[] buffer, object configuration)
        {
            using (var reader = new BinaryReader(new MemoryStream(buffer)))
            {
                ReadInto(reader, configuration);
            }
        }

        static MemberInfo[] Members(Type type)
        {
            return type.GetMembers(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => (m is FieldInfo f && !f.IsInitOnly) ||
                            (m is PropertyInfo p && p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 &&
                             p.GetSetMethod() != null))
                .Where(m => m.GetCustomAttribute<XmlIgnoreAttribute>() == null)
                .OrderBy(m => m.MetadataToken)
                .ToArray();
        }

        static Type TypeOf(MemberInfo m) => m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;

        static object Get(MemberInfo m, object o) => m is FieldInfo f ? f.GetValue(o) : ((PropertyInfo)m).GetValue(o);

        static void Set(MemberInfo m, object o, object v)
        {
            if (m is FieldInfo f) f.SetValue(o, v); else ((PropertyInfo)m).SetValue(o, v);
        }

        static int StringLength(MemberInfo m) => m.GetCustomAttribute<MaxLengthAttribute>()?.Length ?? DefaultStringLength;

        static void Write(BinaryWriter w, Type type, object value, int stringLength)
        {
            if (type.IsEnum) type = Enum.GetUnderlyingType(type);
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: w.Write((bool)value); return;
                case TypeCode.Char: w.Write((ushort)(char)value); return;
                case TypeCode.Byte: w.Write((byte)value); return;
                case TypeCode.SByte: w.Write((sbyte)value); return;
                case TypeCode.Int16: w.Write((short)value); return;
                case TypeCode.UInt16: w.Write((ushort)value); return;
                case TypeCode.Int32: w.Write((int)value); return;
                case TypeCode.UInt32: w.Write((uint)value); return;
                case TypeCode.Int64: w.Write((long)value); return;
                case TypeCode.UInt64: w.Write((ulong)value); return;
                case TypeCode.DateTime: w.Write(((DateTime)value).Ticks); return;
                case TypeCode.String:
                    var chars = new char[stringLength];
                    ((string)value ?? string.Empty).CopyTo(0, chars, 0, Math.Min(stringLength, ((string)value ?? string.Empty).Length));
                    w.Write(Encoding.Unicode.GetBytes(chars));
                    return;
            }
            if (value is IList list)
            {
                foreach (var item in list)
                    Write(w, ElementType(type), item, stringLength);
                return;
            }
            foreach (var m in Members(type))
                Write(w, TypeOf(m), value == null ? null : Get(m, value), StringLength(m));
        }

        static Type ElementType(Type listType) => listType.IsArray ? listType.GetElementType() : listType.GetGenericArguments()[0];

        /// <summary>
        /// Reads a value of the type; a class instance already present (target) is filled in place.
        /// </summary>
        static object Read(BinaryReader r, Type type, object target, int stringLength)
        {
            var raw = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
            object v;
            switch (Type.GetTypeCode(raw))
            {
                case TypeCode.Boolean: v = r.ReadBoolean(); break;
                case TypeCode.Char: v = (char)r.ReadUInt16(); break;
                case TypeCode.Byte: v = r.ReadByte(); break;
                case TypeCode.SByte: v = r.ReadSByte(); break;
                case TypeCode.Int16: v = r.ReadInt16(); break;
                case TypeCode.UInt16: v = r.ReadUInt16(); break;
                case TypeCode.Int32: v = r.ReadInt32(); break;
                case TypeCode.UInt32: v = r.ReadUInt32(); break;
                case TypeCode.Int64: v = r.ReadInt64(); break;
                case TypeCode.UInt64: v = r.ReadUInt64(); break;
                case TypeCode.DateTime: return new DateTime(r.ReadInt64());
                case TypeCode.String:
                    return Encoding.Unicode.GetString(r.ReadBytes(stringLength * 2)).TrimEnd('\0', '\uffff');
                default:
                    if (target is IList list)
                    {
                        for (int i = 0; i < list.Count; i++)
                            list[i] = Read(r, ElementType(type), list[i], stringLength);
                        return list;
                    }
                    if (typeof(IList).IsAssignableFrom(type))
                        return target;
                    target = target ?? Activator.CreateInstance(type);
                    ReadInto(r, target);
                    return target;
            }
            return type.IsEnum ? Enum.ToObject(type, v) : v;
        }

        static void ReadInto(BinaryReader r, object target)
        {
            foreach (var m in Members(target.GetType()))
                Set(m, target, Read(r, TypeOf(m), Get(m, target), StringLength(m)));
        }
    }
}
