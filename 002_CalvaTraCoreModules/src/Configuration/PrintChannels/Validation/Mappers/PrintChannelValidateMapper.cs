/*
 * Turns a PrintChannel into the PrintChannelValidate model that the validators receive; the
 * validation service uses only the PrintChannel-to-PrintChannelValidate overload.
 */
using System;
using CalvaTra.API.Validation.Models;
using CalvaTra.DataModels.Reports;
using SolidMapper;

namespace CalvaTra.Core.Modules.Configuration.PrintChannels.Validation.Mappers
{
    public class PrintChannelValidateMapper : IMapper<PrintChannelValidate, PrintChannel>
     {
         public PrintChannel Map(PrintChannelValidate source)
         {
             throw new NotImplementedException();
         }
 
         /// <summary>
         /// Copies only Id and Name, so validators can check no other print channel field.
         /// </summary>
         public PrintChannelValidate Map(PrintChannel source)
         {
             return new PrintChannelValidate
             {
                Id = source.Id,
                Name = source.Name
             };
         }
 
         public void Map(PrintChannel source, PrintChannelValidate target)
         {
             throw new NotImplementedException();
         }
 
         public void Map(PrintChannelValidate source, PrintChannel target)
         {
             throw new NotImplementedException();
         }
     }
}
