/*
 * Lists the cable cross-sections, each member carrying a StringValue attribute with its area as
 * text, for example Area15mm2 with "1.5 mm2".
 */
using Zaldedor.Tools.Common.Attributes;

namespace Zaldedor.Tools.LBC.Common
{
    public enum CableType
    {
        [StringValue("0.5 mm2")]
        Area05mm2,
        [StringValue("1.0 mm2")]
        Area10mm2,
        [StringValue("1.5 mm2")]
        Area15mm2,
        [StringValue("2.0 mm2")]
        Area20mm2,
        [StringValue("2.5 mm2")]
        Area25mm2,
    }
}
