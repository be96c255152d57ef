/*
 * Generic search input that pairs an id of type T with free-text terms.
 */
namespace CalvaTra.DataModels.BaseModels
{
    public class BaseSearchModel<T>
    {
        public T Id { get; set; }
        public string? Terms { get; set; }
    }
}
