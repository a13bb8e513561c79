/*
 * Carries a smaller panel summary than FirePanel: code, PanelModel, texts, default PSU code,
 * Image, the IsCLIP flag and loop limits, all fixed by the constructor.
 */
using System.Drawing;
using Zaldedor.Tools.LBC.Common.Enums;

namespace Zaldedor.Tools.LBC.Common.DTOs
{
    public class PanelInfo
    {
        /// <summary>
        /// The short parameter names map as desc to Description, psu to DefaultPSU and maxLoops to
        /// MaxNumberOfLoops; nothing is validated.
        /// </summary>
        public PanelInfo(string itemCode, PanelModel model, string desc, string details, string psu, Image image, bool isClip, int maxLoopLEDs, int maxLoops)
        {
            ItemCode = itemCode;
            Model = model;
            Description = desc;
            Details = details;
            DefaultPSU = psu;
            Image = image;
            IsCLIP = isClip;
            MaxLoopLEDs = maxLoopLEDs;
            MaxNumberOfLoops = maxLoops;
        }

        public string ItemCode { get; private set; }
        public PanelModel Model { get; private set; }
        public string Description { get; private set; }
        public string Details { get; private set; }
        public string DefaultPSU { get; private set; }
        public Image Image { get; private set; }
        public bool IsCLIP { get; private set; }
        public int MaxLoopLEDs { get; private set; }
        public int MaxNumberOfLoops { get; private set; }
    }
}
