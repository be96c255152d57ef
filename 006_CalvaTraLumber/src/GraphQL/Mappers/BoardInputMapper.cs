/*
 * Converts GraphQL board input into a Board entity for the mutations. Only the input-to-entity
 * direction is implemented; the reverse overloads throw NotSupportedException.
 */
using CalvaTra.DataModels.Lumber;
using CalvaTra.Lumber.GraphQL.Input;
using SolidMapper;

namespace CalvaTra.Lumber.GraphQL.Mappers
{
    public class BoardInputMapper : IMapper<BoardInputBase, Board>
    {
        /// <summary>
        /// Builds an empty Board and fills it through the in-place overload, so both paths copy the
        /// same fields.
        /// </summary>
        public Board Map(BoardInputBase source)
        {
            var result = new Board();
            Map(source, result);
            return result;
        }

        public BoardInputBase Map(Board source)
        {
            throw new NotSupportedException();
        }

        public void Map(Board source, BoardInputBase target)
        {
            throw new NotSupportedException();
        }

        public void Map(BoardInputBase source, Board target)
        {
            // Each assignment overwrites the target, nulls included, so mapping onto an existing
            // Board replaces its values rather than merging them.
            target.LoadNumber = source.LoadNumber;
            target.BoardId = source.BoardId;
            target.PurchaseOrderId = source.PurchaseOrderId;
            target.ProductionRunNumber = source.ProductionRunNumber;
            target.BundleNumber = source.BundleNumber;
            target.KilnDried = source.KilnDried;
            target.Species = source.Species;
            target.Grade = source.Grade;
            target.Length = source.Length;
            target.Width = source.Width;
            target.Thickness = source.Thickness;
            target.Footage = source.Footage;
        }
    }
}
