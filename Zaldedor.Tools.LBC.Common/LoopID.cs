/*
 * Names eight loops numbered 1 to 8, each tagged with a StringValueAttribute that repeats its
 * name. No member has value 0, so a default LoopID matches none of them.
 */
namespace Zaldedor.Tools.LBC.Common
{
    using Zaldedor.Tools.Common.Attributes;

    public enum LoopID
    {
        [StringValueAttribute("LoopOne")]
        LoopOne = 1,

        [StringValueAttribute("LoopTwo")]
        LoopTwo = 2,

        [StringValueAttribute("LoopThree")]
        LoopThree = 3,

        [StringValueAttribute("LoopFour")]
        LoopFour = 4,

        [StringValueAttribute("LoopFive")]
        LoopFive = 5,

        [StringValueAttribute("LoopSix")]
        LoopSix = 6,

        [StringValueAttribute("LoopSeven")]
        LoopSeven = 7,

        [StringValueAttribute("LoopEight")]
        LoopEight = 8
    }
}
