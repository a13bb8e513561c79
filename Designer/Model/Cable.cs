/*
 * Models a cable as one of five fixed sizes, storing the size enum together with its
 * cross-sectional area in square metres. Both constructors first settle on a CableType and then
 * derive CSA from it, so the two properties match and cannot change after construction. Static
 * converters translate between a zero-based index, the enum and the area. The index and area
 * converters throw ArgumentException with a localized message for any value outside the five
 * sizes, and ToString gives the size in mm² for display.
 */
using System;

using Zaldedor.Tools.LBC.Common;
using Designer.Properties;

namespace Designer.Model
{
    #region Cable

    public class Cable
    {

        #region Construction

        public Cable( CableType cableType )
        {
            this.CableType = cableType;
            this.CSA = Cable.ConvertToCSA( this.CableType );
        }

        /// <summary>
        /// The index runs from 0 to 4 in ascending size. For example, index 2 gives Area15mm2 with
        /// CSA 0.0000015. An out-of-range index throws before either property is set.
        /// </summary>
        public Cable( int index )
        {
            this.CableType = Cable.ConvertToCableType( index );
            this.CSA = Cable.ConvertToCSA( this.CableType );
        }

        #endregion Construction

        #region Properties

        public CableType CableType { get; private set; }

        public double CSA { get; private set; }

        #endregion Properties

        #region Methods

        #region Conversion

        public static CableType ConvertToCableType( int index )
        {
            // This initial value is never returned, because every index that passes the range
            // check matches a case below.
            CableType val = CableType.Area05mm2;

            if ( index < 0 || index > 4 )
            {
                throw new ArgumentException( string.Format( DisplayText.Cable_ErrorMessage_InvalidCableSize, index ) );
            }

            switch ( index )
            {
            case 0:
                val = CableType.Area05mm2;
                break;

            case 1:
                val = CableType.Area10mm2;
                break;

            case 2:
                val = CableType.Area15mm2;
                break;

            case 3:
                val = CableType.Area20mm2;
                break;

            case 4:
                val = CableType.Area25mm2;
                break;
            }

            return val;
        }

        public static Cable ConvertToCable( double csa )
        {
            Cable cable;

            // Areas are matched by exact equality against the same literals that ConvertToCSA
            // returns, so ConvertToCable(ConvertToCSA(t)) gives back type t. Any other value,
            // including zero or a nearby value, throws.
            if ( csa == 0.0000005 )
            {
                cable = new Cable( CableType.Area05mm2 );
            }
            else if ( csa == 0.0000010 )
            {
                cable = new Cable( CableType.Area10mm2 );
            }
            else if ( csa == 0.0000015 )
            {
                cable = new Cable( CableType.Area15mm2 );
            }
            else if ( csa == 0.0000020 )
            {
                cable = new Cable( CableType.Area20mm2 );
            }
            else if ( csa == 0.0000025 )
            {
                cable = new Cable( CableType.Area25mm2 );
            }
            else
            {
                throw new ArgumentException( string.Format( DisplayText.Cable_ErrorMessage_InvalidCableSize, csa ) );
            }

            return cable;
        }

        /// <summary>
        /// The area is in square metres, so Area15mm2 gives 0.0000015 m², which is 1.5 mm².
        /// </summary>
        public static double ConvertToCSA( CableType cable )
        {
            // Unlike the index and area converters, this method does not reject an enum value
            // outside the five cases. Such a value skips every case and yields the 0.5 mm²
            // default.
            double csa = 0.0000005;

            switch ( cable )
            {
            case CableType.Area05mm2:
                csa = 0.0000005;
                break;

            case CableType.Area10mm2:
                csa = 0.0000010;
                break;

            case CableType.Area15mm2:
                csa = 0.0000015;
                break;

            case CableType.Area20mm2:
                csa = 0.0000020;
                break;

            case CableType.Area25mm2:
                csa = 0.0000025;
                break;
            }

            return csa;
        }

        public static Cable ConvertToCable( CableType type )
        {
            // Equivalent to calling the constructor directly, so CSA is derived through
            // ConvertToCSA.
            return new Cable( type );
        }

        #endregion Conversion

        #region System.Object Overridden Members

        /// <summary>
        /// Unlike ConvertToCSA, an unrecognised CableType throws here instead of falling back to
        /// 0.5 mm².
        /// </summary>
        public override string ToString()
        {
            switch ( this.CableType )
            {
            case CableType.Area05mm2:
                return "0.5 mm2";
            case CableType.Area10mm2:
                return "1.0 mm2";
            case CableType.Area15mm2:
                return "1.5 mm2";
            case CableType.Area20mm2:
                return "2.0 mm2";
            case CableType.Area25mm2:
                return "2.5 mm2";
            default:
                throw new ArgumentException( "Invalid cabletype: " + this.CableType.ToString() );
            }
        }

        #endregion System.Object Overridden Members

        #endregion Methods
    }

    #endregion Cable
}
