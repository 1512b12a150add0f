/*
 * Declares attributes that only hold data. One is placed once on the assembly and keeps a build
 * date as text. The others go on properties: one stores a numeric minimum and maximum, and three
 * carry no data and only mark a setting as optional, required or sensitive.
 */
using System;
using System.Globalization;

// ReSharper disable once CheckNamespace
namespace Resto.Front.Api.LanvaRen.Attributes
{
  [AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = false)]
  internal sealed class BuildDateTimeAttribute : Attribute
  {
    private readonly string _date;

    public BuildDateTimeAttribute(string buildDateTime)
    {
      _date = buildDateTime;
    }

    /// <summary>
    /// Parses the stored text on every read, as day, month and four-digit year separated by dots.
    /// Text in any other shape throws FormatException here, not in the constructor.
    /// </summary>
    public DateTime BuildDateTime
      => DateTime.ParseExact(_date, "dd.MM.yyyy", new CultureInfo("ru-Ru"));
  }
  
  [AttributeUsage(AttributeTargets.Property)]
  internal sealed class NumericLimitsAttribute : Attribute
  {
    /// <summary>
    /// Bounds are stored exactly as given; the constructor does not check that MinValue is at most
    /// MaxValue.
    /// </summary>
    public readonly double MinValue;

    public readonly double MaxValue;

    public NumericLimitsAttribute(double minValue, double maxValue)
    {
      MinValue = minValue;
      MaxValue = maxValue;
    }
  }

  [AttributeUsage(AttributeTargets.Property)]
  internal sealed class OptionalSettingAttribute : Attribute
  {
    public OptionalSettingAttribute()
    {
    }
  }

  [AttributeUsage(AttributeTargets.Property)]
  internal sealed class RequiredSettingAttribute : Attribute
  {
    public RequiredSettingAttribute()
    {
    }
  }

  [AttributeUsage(AttributeTargets.Property)]
  internal sealed class SensitiveAttribute : Attribute
  {
    public SensitiveAttribute()
    {
    }
  }
}
