/*
 * Copies a SerialNumber into a new SerialNumberValidate, the model the serial-number validators
 * and user-defined expressions read. Only the direction from entity to new validate model is
 * implemented. The other three IMapper overloads throw NotSupportedException, so callers must use
 * the single-argument SerialNumber overload.
 */
using CalvaTra.API.Validation.Models;
using CalvaTra.DataModels.Items;

using SolidMapper;

namespace CalvaTra.Core.Modules.Inventory.SerialNumbers.Validation.Mappers;

public class SerialNumberValidateMapper : IMapper<SerialNumberValidate, SerialNumber>
{
    /// <summary>
    /// Each call returns a fresh object with every listed property assigned from the source. A
    /// property added to SerialNumber but not listed here stays at its default in the model, so
    /// validators cannot see it. A null source throws NullReferenceException at the first property
    /// read.
    /// </summary>
    public SerialNumberValidate Map(SerialNumber source)
    {
        return new SerialNumberValidate
        {
            Id = source.Id,
            ItemId = source.ItemId,
            SerialNum = source.SerialNum,
            Location = source.Location,
            Field2 = source.Field2,
            Field3 = source.Field3,
            Field4 = source.Field4,
            CostAmount = source.CostAmount,
            SellPrice = source.SellPrice,
            Field7 = source.Field7,
            Field8 = source.Field8,
            Field9 = source.Field9,
            Field10 = source.Field10,
            Field11 = source.Field11,
            Field12 = source.Field12,
            Field13 = source.Field13,
            Field14 = source.Field14,
            Field15 = source.Field15,
            Field16 = source.Field16,
            Field17 = source.Field17,
            Field18 = source.Field18,
            Field19 = source.Field19,
            Field20 = source.Field20,
            Field21 = source.Field21,
            Field22 = source.Field22,
            Field23 = source.Field23,
            Field24 = source.Field24,
            Field25 = source.Field25,
            Field26 = source.Field26,
            Field27 = source.Field27,
            Field28 = source.Field28,
            Field29 = source.Field29,
            Field30 = source.Field30,
            Field31 = source.Field31,
            Field32 = source.Field32,
            Field33 = source.Field33,
            Field34 = source.Field34,
            Field35 = source.Field35,
            Field36 = source.Field36,
            Field37 = source.Field37,
            Field38 = source.Field38,
            Field39 = source.Field39,
            Field40 = source.Field40,
            Field41 = source.Field41,
            Field42 = source.Field42,
            Field43 = source.Field43,
            Field44 = source.Field44,
            Field45 = source.Field45,
            Field46 = source.Field46,
            Field47 = source.Field47,
            Field48 = source.Field48,
            Field49 = source.Field49,
            Field50 = source.Field50,
            Field51 = source.Field51,
            Field52 = source.Field52,
            Field53 = source.Field53,
            Field54 = source.Field54,
            Field55 = source.Field55,
            Field56 = source.Field56,
            Field57 = source.Field57,
            Field58 = source.Field58,
            Field59 = source.Field59
        };
    }

    /// <summary>
    /// Filling an existing target is not supported. Code that needs it must use the overload above
    /// and take the new object.
    /// </summary>
    public void Map(SerialNumber source, SerialNumberValidate target)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// The reverse direction is not supported because validation never writes back to the entity.
    /// </summary>
    public void Map(SerialNumberValidate source, SerialNumber target)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// A validate model cannot be turned back into a SerialNumber through this mapper.
    /// </summary>
    public SerialNumber Map(SerialNumberValidate source)
    {
        throw new NotSupportedException();
    }
}
