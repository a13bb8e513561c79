/*
 * Declares an IItsDao accessor and a lookup of one sounder by item code and tone.
 */
using Zaldedor.Tools.LBC.Common.DTOs;
using Zaldedor.Tools.LBC.Common.Enums;
using Zaldedor.Tools.Services.DAO;

namespace Zaldedor.Tools.LBC.Common.Interfaces
{
    public interface ISounderMapper
    {
        IItsDao DAO { get; }

        SounderBasic GetAV(string itemCode, int tone);
    }
}
