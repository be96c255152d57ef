namespace CalvaTra.API.DocumentGeneration
{
    /// <summary>
    /// Generates documents from entities of type <typeparamref name="TEntity"/>.
    /// </summary>
    public interface IDocumentGenerator<TEntity>
    {
    }
}
