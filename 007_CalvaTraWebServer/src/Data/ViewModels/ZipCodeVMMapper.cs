/*
 * Converts zip codes between the ZipCodeVM view model and the contacts data model by copying Id,
 * City and State. The returning overloads return null for null input. Otherwise they create a new
 * target and pass it to the in-place overloads, which do the copying.
 */
using Newtonsoft.Json;
using SolidMapper;

namespace CalvaTra.WebServer.Data.ViewModels
{
    public class ZipCodeVMMapper : IMapper<ZipCodeVM, DataModels.Contacts.ZipCode>
    {
        public DataModels.Contacts.ZipCode Map(ZipCodeVM source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new DataModels.Contacts.ZipCode();
            Map(source, target);
            return target;
        }

        public ZipCodeVM Map(DataModels.Contacts.ZipCode source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new ZipCodeVM();
            Map(source, target);
            return target;
        }

        /// <summary>
        /// A null source returns without copying anything. A non-null source needs a non-null
        /// target, or the first assignment throws.
        /// </summary>
        public void Map(DataModels.Contacts.ZipCode source, ZipCodeVM target)
        {
            if (source == null)
            {
                target = null;
                return;
            }

            target.Id = source.Id;
            target.City = source.City;
            target.State = source.State;
        }

        /// <summary>
        /// Same copy as the overload above, in the other direction, with the same null handling.
        /// </summary>
        public void Map(ZipCodeVM source, DataModels.Contacts.ZipCode target)
        {
            if (source == null)
            {
                target = null;
                return;
            }

            target.Id = source.Id;
            target.City = source.City;
            target.State = source.State;
        }
    }
}
