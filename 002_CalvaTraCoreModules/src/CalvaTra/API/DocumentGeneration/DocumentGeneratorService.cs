using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalvaTra.API.DocumentGeneration
{
    /// <summary>
    /// Loads entities of type <typeparamref name="TEntity"/> by key for the document generators
    /// of that entity.
    /// </summary>
    public abstract class DocumentGeneratorService<TEntity, TKey>
    {
        protected DocumentGeneratorService(IEnumerable<IDocumentGenerator<TEntity>> generators)
        {
            Generators = generators;
        }

        protected IEnumerable<IDocumentGenerator<TEntity>> Generators { get; }

        public abstract Task<TEntity> GetEntity(TKey id);
    }
}
