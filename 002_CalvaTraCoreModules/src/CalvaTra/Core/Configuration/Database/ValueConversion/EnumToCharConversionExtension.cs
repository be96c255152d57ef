/*
 * Maps an enum property to a one-character string column whose character code equals the enum's
 * numeric value. HasEnumConversion wires the two helpers into an EF Core ValueConverter, and the
 * fallback value covers input that cannot be read.
 */
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace CalvaTra.Core.Configuration.Database.ValueConversion;

internal static class EnumToCharConversionExtension
{
    public static PropertyBuilder<TEntity> HasEnumConversion<TEntity, TEnum>(
        this PropertyBuilder<TEntity> propertyBuilder,
        TEnum valueIfInvalid)
        where TEnum : struct, Enum
    {
        if (!typeof(TEnum).IsEnum) throw new ArgumentException("TEnum must be an enum.");
        var converter = new ValueConverter<TEnum, string>(
            v => EnumToStringValue(v, valueIfInvalid),
            v => StringToEnumValue(v, valueIfInvalid)
        );

        propertyBuilder.HasConversion(converter);
        return propertyBuilder;
    }

    /// <summary>
    /// Only the first character's code is read: an enum value of 79 is stored as "O", and "O" reads
    /// back as 79. Empty, whitespace or undefined codes give valueIfInvalid.
    /// </summary>
    private static TEnum StringToEnumValue<TEnum>(string v, TEnum valueIfInvalid) where TEnum : struct, Enum
    {
        if (string.IsNullOrWhiteSpace(v)) return valueIfInvalid;

        int intValue = v[0];
        if (!Enum.IsDefined(typeof(TEnum), intValue)) return valueIfInvalid;

        return (TEnum)Enum.ToObject(typeof(TEnum), intValue);
    }

    private static string EnumToStringValue<TEnum>(TEnum v, TEnum valueIfInvalid)
    {
        var numValue = (char)Convert.ChangeType(v, typeof(char));
        // A zero value has no printable character, so the character of valueIfInvalid is written
        // instead.
        if (numValue == 0) return valueIfInvalid is null ? string.Empty : ((char)Convert.ChangeType(valueIfInvalid, typeof(char))).ToString();

        var stringValue = numValue.ToString();
        return stringValue;
    }
}
