/*
 * Cabinet records, formulas and their detail lines, cabinet orders, shop orders and their posted
 * form, and shop-order units and their unit details. Every class here holds only a nullable string
 * id.
 */
namespace CalvaTra.DataModels.Cabinets
{
    public class Cabinet
    {
        public string? Id { get; set; }
    }

    public class CabinetFormula
    {
        public string? Id { get; set; }
    }

    public class CabinetFormulaDetail
    {
        public string? Id { get; set; }
    }

    public class CabinetOrder
    {
        public string? Id { get; set; }
    }

    public class CabinetShopOrder
    {
        public string? Id { get; set; }
    }

    public class CabinetShopOrderPosted
    {
        public string? Id { get; set; }
    }

    public class CabinetShopOrderUnit
    {
        public string? Id { get; set; }
    }

    public class CabinetShopOrderUnitDetail
    {
        public string? Id { get; set; }
    }
}
