/*
 * Residential or commercial marker whose underlying int values equal the character codes of R and
 * C.
 */
namespace CalvaTra.DataModels.Contacts
{
    public enum ResidentialCommercial
    {
        R = 'R',
        C = 'C'
    }
}
