/*
 * Declares an internal contract, since it has no access modifier, for producing a calculation
 * report from a file path, a title, a configuration and a flag, returning a string.
 */
using Designer.ViewModel;
using Microsoft.Office.Interop.Word;
using Zaldedor.Tools.LBC.Common;
using Zaldedor.Tools.LBC.Common.DTOs;
using Zaldedor.Tools.LBC.Common.Enums;
using Designer.Model;
using Designer.Model.Interfaces;
namespace Designer.Services.Interfaces
{
    interface ICalculationReportGenerator
    {
        string Generate(string filepath, string title, IConfiguration config, bool isZaldedor);
    }
}
