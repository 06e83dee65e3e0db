/*
 * Declares the typed getter and setter pairs that IIni and ISection inherit, with one interface
 * per value type. The Ini group addresses a value by section name and key and returns IIni from
 * its setters. The Sections group drops the section parameter and returns ISection, so setters on
 * either level can be chained. Each type has a plain pair and a Nullable pair, and the Nullable
 * getter's default argument is null.
 */
using System;
using garlenex.Ini.Contracts;

namespace garlenex.Ini.InterfaceHelpers
{
    namespace Ini
    {
        /// <summary>
        /// Setters return IIni so that several sets can be chained in one expression. The plain
        /// getter's default argument is false, and the nullable getter's is null.
        /// </summary>
        public interface IBoolGetterSetter
        {
            bool GetBoolean(string section, string key, bool defaultValue = false);
            IIni SetBoolean(string section, string key, bool value);
            bool? GetNullableBoolean(string section, string key, bool? defaultValue = null);
            IIni SetNullableBoolean(string section, string key, bool? value);
        }

        /// <summary>
        /// The default of 0 compiles for byte because a constant int 0 converts implicitly to byte.
        /// The same rule makes 0 valid for the short pair below.
        /// </summary>
        public interface IByteGetterSetter
        {
            byte GetByte(string section, string key, byte defaultValue = 0);
            IIni SetByte(string section, string key, byte value);
            byte? GetNullableByte(string section, string key, byte? defaultValue = null);
            IIni SetNullableByte(string section, string key, byte? value);
        }
        
        /// <summary>
        /// An optional parameter needs a compile-time constant, and DateTime has no constant form
        /// other than default. So even the non-nullable getter takes its fallback as DateTime? with
        /// null.
        /// </summary>
        public interface IDateTimeGetterSetter
        {
            DateTime GetDateTime(string section, string key, DateTime? defaultValue = null);
            IIni SetDateTime(string section, string key, DateTime value);
            DateTime? GetNullableDateTime(string section, string key, DateTime? defaultValue = null);
            IIni SetNullableDateTime(string section, string key, DateTime? value);
        }
        
        /// <summary>
        /// The int literal 0 converts implicitly to decimal, which is why it is allowed as the
        /// constant default here.
        /// </summary>
        public interface IDecimalGetterSetter
        {
            decimal GetDecimal(string section, string key, decimal defaultValue = 0);
            IIni SetDecimal(string section, string key, decimal value);
            decimal? GetNullableDecimal(string section, string key, decimal? defaultValue = null);
            IIni SetNullableDecimal(string section, string key, decimal? value);
        }
        
        /// <summary>
        /// The plain getter's default argument is 0. The nullable pair accepts and returns double?,
        /// so null can be passed in and handed back.
        /// </summary>
        public interface IDoubleGetterSetter
        {
            double GetDouble(string section, string key, double defaultValue = 0);
            IIni SetDouble(string section, string key, double value);
            double? GetNullableDouble(string section, string key, double? defaultValue = null);
            IIni SetNullableDouble(string section, string key, double? value);
        }
        
        /// <summary>
        /// A constant 0 converts implicitly to float, so the optional default compiles. The
        /// nullable forms use float? with null as their default argument.
        /// </summary>
        public interface IFloatGetterSetter
        {
            float GetFloat(string section, string key, float defaultValue = 0);
            IIni SetFloat(string section, string key, float value);
            float? GetNullableFloat(string section, string key, float? defaultValue = null);
            IIni SetNullableFloat(string section, string key, float? value);
        }
        
        /// <summary>
        /// This pair has the same shape as the others: the plain getter defaults to 0, the nullable
        /// one to null, and both setters return IIni.
        /// </summary>
        public interface IIntGetterSetter
        {
            int GetInt(string section, string key, int defaultValue = 0);
            IIni SetInt(string section, string key, int value);
            int? GetNullableInt(string section, string key, int? defaultValue = null);
            IIni SetNullableInt(string section, string key, int? value);
        }

        /// <summary>
        /// The int literal 0 widens implicitly to long for the default argument.
        /// </summary>
        public interface ILongGetterSetter
        {
            long GetLong(string section, string key, long defaultValue = 0);
            IIni SetLong(string section, string key, long value);
            long? GetNullableLong(string section, string key, long? defaultValue = null);
            IIni SetNullableLong(string section, string key, long? value);
        }
        
        public interface IShortGetterSetter
        {
            short GetShort(string section, string key, short defaultValue = 0);
            IIni SetShort(string section, string key, short value);
            short? GetNullableShort(string section, string key, short? defaultValue = null);
            IIni SetNullableShort(string section, string key, short? value);
        }
        
        /// <summary>
        /// string is already a reference type, so both setters take a plain string. The pair
        /// differs only in the getter default argument: an empty string versus null.
        /// </summary>
        public interface IStringGetterSetter
        {
            string GetString(string section, string key, string defaultValue = "");
            IIni SetString(string section, string key, string value);
            string GetNullableString(string section, string key, string  defaultValue = null);
            IIni SetNullableString(string section, string key, string value);
        }
    }

    namespace Sections
    {
        /// <summary>
        /// This is the key-only counterpart of the Ini boolean pair. Its setters return ISection,
        /// so the entries of one section can be set in a chain.
        /// </summary>
        public interface IBoolGetterSetter
        {
            bool GetBoolean(string key, bool defaultValue = false);
            ISection SetBoolean(string key, bool value);
            bool? GetNullableBoolean(string key, bool? defaultValue = null);
            ISection SetNullableBoolean(string key, bool? value);
        }

        /// <summary>
        /// As with the Ini byte pair, the constant 0 default relies on the implicit int-to-byte
        /// constant conversion.
        /// </summary>
        public interface IByteGetterSetter
        {
            byte GetByte(string key, byte defaultValue = 0);
            ISection SetByte(string key, byte value);
            byte? GetNullableByte(string key, byte? defaultValue = null);
            ISection SetNullableByte(string key, byte? value);
        }
        
        /// <summary>
        /// The same constant rule as the Ini DateTime pair applies here: the fallback is DateTime?
        /// because DateTime cannot appear as a literal optional default.
        /// </summary>
        public interface IDateTimeGetterSetter
        {
            DateTime GetDateTime(string key, DateTime? defaultValue = null);
            ISection SetDateTime(string key, DateTime value);
            DateTime? GetNullableDateTime(string key, DateTime? defaultValue = null);
            ISection SetNullableDateTime(string key, DateTime? value);
        }
        
        public interface IDecimalGetterSetter
        {
            decimal GetDecimal(string key, decimal defaultValue = 0);
            ISection SetDecimal(string key, decimal value);
            decimal? GetNullableDecimal(string key, decimal? defaultValue = null);
            ISection SetNullableDecimal(string key, decimal? value);
        }
        
        public interface IDoubleGetterSetter
        {
            double GetDouble(string key, double defaultValue = 0);
            ISection SetDouble(string key, double value);
            double? GetNullableDouble(string key, double? defaultValue = null);
            ISection SetNullableDouble(string key, double? value);
        }
        
        public interface IFloatGetterSetter
        {
            float GetFloat(string key, float defaultValue = 0);
            ISection SetFloat(string key, float value);
            float? GetNullableFloat(string key, float? defaultValue = null);
            ISection SetNullableFloat(string key, float? value);
        }
        
        public interface IIntGetterSetter
        {
            int GetInt(string key, int defaultValue = 0);
            ISection SetInt(string key, int value);
            int? GetNullableInt(string key, int? defaultValue = null);
            ISection SetNullableInt(string key, int? value);
        }

        public interface ILongGetterSetter
        {
            long GetLong(string key, long defaultValue = 0);
            ISection SetLong(string key, long value);
            long? GetNullableLong(string key, long? defaultValue = null);
            ISection SetNullableLong(string key, long? value);
        }
        
        public interface IShortGetterSetter
        {
            short GetShort(string key, short defaultValue = 0);
            ISection SetShort(string key, short value);
            short? GetNullableShort(string key, short? defaultValue = null);
            ISection SetNullableShort(string key, short? value);
        }
        
        /// <summary>
        /// GetString's default argument is an empty string and GetNullableString's is null. Both
        /// setters return ISection for chaining.
        /// </summary>
        public interface IStringGetterSetter
        {
            string GetString(string key, string defaultValue = "");
            ISection SetString(string key, string value);
            string GetNullableString(string key, string  defaultValue = null);
            ISection SetNullableString(string key, string value);
        }
    }
}
