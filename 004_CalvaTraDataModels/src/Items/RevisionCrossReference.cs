#nullable enable
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using HotChocolate;


namespace CalvaTra.DataModels.Items

{
/// <summary>
/// Cross reference from one industry item code to each region's own code, one string per region in
/// fields 1 to 20. A region with no code is left null.
/// </summary>
[CramTable("x")]
public class RevisionCrossReference
{
    /// <summary>
    /// Industry item code
    /// </summary>
	[CramField(0)]
	public string? Id { get; set; }

    /// <summary>
    /// Industry # PineValley
    /// </summary>
	[CramField(1)]
	public string? ActivityGridA { get; set; }

    /// <summary>
    /// Industry # Gallup
    /// </summary>
	[CramField(2)]
	public string? ActivityGridB { get; set; }

    /// <summary>
    /// Industry # Clayton
    /// </summary>
	[CramField(3)]
	public string? ActivityGridC { get; set; }

    /// <summary>
    /// Industry # Albuquerque
    /// </summary>
	[CramField(4)]
	public string? ActivityGridD { get; set; }

    /// <summary>
    /// Industry # Hildago
    /// </summary>
	[CramField(5)]
	public string? ActivityGridE { get; set; }

    /// <summary>
    /// Industry # Lincoln
    /// </summary>
	[CramField(6)]
	public string? ActivityGridF { get; set; }

    /// <summary>
    /// Industry # Torrance
    /// </summary>
	[CramField(7)]
	public string? ActivityGridG { get; set; }

    /// <summary>
    /// Industry # Bernalillo
    /// </summary>
	[CramField(8)]
	public string? ActivityGridH { get; set; }

    /// <summary>
    /// Industry # Valencia
    /// </summary>
	[CramField(9)]
	public string? ActivityGridI { get; set; }

    /// <summary>
    /// Industry # San Juan
    /// </summary>
	[CramField(10)]
	public string? ActivityGridJ { get; set; }

    /// <summary>
    /// Industry # McKinley
    /// </summary>
	[CramField(11)]
	public string? ActivityGridK { get; set; }

    /// <summary>
    /// Industry # Cibola
    /// </summary>
	[CramField(12)]
	public string? ActivityGridL { get; set; }

    /// <summary>
    /// Industry # Sandoval
    /// </summary>
	[CramField(13)]
	public string? ActivityGridM { get; set; }

    /// <summary>
    /// Industry # ABQ SouthWest
    /// </summary>
	[CramField(14)]
	public string? ActivityGridN { get; set; }

    /// <summary>
    /// Industry # ABQ NorthWest
    /// </summary>
	[CramField(15)]
	public string? ActivityGridO { get; set; }

    /// <summary>
    /// Industry # ABQ SouthEast
    /// </summary>
	[CramField(16)]
	public string? ActivityGridP { get; set; }

    /// <summary>
    /// Industry # ABQ NorthEast
    /// </summary>
	[CramField(17)]
	public string? ActivityGridQ { get; set; }

    /// <summary>
    /// Industry # Rio Arriba
    /// </summary>
	[CramField(18)]
	public string? ActivityGridR { get; set; }

    /// <summary>
    /// Industry # Taos County
    /// </summary>
	[CramField(19)]
	public string? ActivityGridS { get; set; }

    /// <summary>
    /// Industry # Santa Fe
    /// </summary>
	[CramField(20)]
	public string? ActivityGridT { get; set; }

}


}
