/*
 * GraphQL input type for adding a board; all its fields come from BoardInputBase.
 */
namespace CalvaTra.Lumber.GraphQL.Input
{
    public class BoardAddInput : BoardInputBase
    {

    }
}
