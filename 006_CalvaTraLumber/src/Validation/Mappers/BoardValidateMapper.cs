/*
 * Copies a Board into the BoardValidate model that validators read. Only that direction is
 * implemented; the other three overloads throw NotSupportedException.
 */
using CalvaTra.DataModels.Lumber;
using SolidMapper;

namespace CalvaTra.Lumber.Validation.Mappers;

public class BoardValidateMapper : IMapper<BoardValidate, Board>
{
    public Board Map(BoardValidate source)
    {
        throw new NotSupportedException();
    }
    
    public BoardValidate Map(Board source)
    {
        // The PurchaseOrder navigation is not copied, so validators work from PurchaseOrderId, as
        // PurchaseOrderExists does by querying the database.
        return new BoardValidate()
        {
            BoardId = source.BoardId,
            LoadNumber = source.LoadNumber,
            PurchaseOrderId = source.PurchaseOrderId,
            ProductionRunNumber = source.ProductionRunNumber,
            BundleNumber = source.BundleNumber,
            KilnDried = source.KilnDried,
            Species = source.Species,
            Grade = source.Grade,
            Length = source.Length,
            Width = source.Width,
            Thickness = source.Thickness,
            Footage = source.Footage
        }; 
    }

    public void Map(Board source, BoardValidate target)
    {
        throw new NotSupportedException();
    }

    public void Map(BoardValidate source, Board target)
    {
        throw new NotSupportedException();
    }
}
