/*
 * Sorts the device into a PhoneLevel tier using the graphics vendor and GPU name that Unity's
 * SystemInfo reports. The static constructor builds one instance and runs SetPhoneLevel. That
 * method picks a vendor-specific helper. Each helper starts at ePL_Low and raises the tier on a
 * substring match of the GPU name. A vendor outside the three handled leaves m_ePhoneLevel at its
 * zero default. f_ePhoneLevel exposes the result and also lets other code overwrite it.
 */
using UnityEngine;

namespace Assets.Code.Framework
{
    internal class CSPhoneLevel
    {
        private static CSPhoneLevel ms_PhoneLevel;
        /// <summary>
        /// A static constructor runs before any static member is first used, so the first read of
        /// f_ePhoneLevel already sees the detected tier.
        /// </summary>
        static CSPhoneLevel()
        {
            ms_PhoneLevel = new CSPhoneLevel();
            ms_PhoneLevel.SetPhoneLevel();
        }

        static PhoneLevel m_ePhoneLevel;

        public static PhoneLevel f_ePhoneLevel
        {
            get { return m_ePhoneLevel; }
            set { m_ePhoneLevel = value; }
        }

        void SetPhoneLevel()
        {
            string sVendor = SystemInfo.graphicsDeviceVendor;
            string sModel = SystemInfo.graphicsDeviceName;
            switch (sVendor)
            {
                case "ARM":
                    m_ePhoneLevel = Get_ARM_DefaultLevel(sModel);
                    break;
                case "Imagination Technologies":
                    m_ePhoneLevel = Get_Imagination_DefaultLevel(sModel);
                    break;
                case "Qualcomm":
                    m_ePhoneLevel = Get_Qualcomm_DefaultLevel(sModel);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Checks run in order and the first match wins; a name matching none of them stays
        /// ePL_Low.
        /// </summary>
        static PhoneLevel Get_ARM_DefaultLevel(string GPU)
        {
            PhoneLevel thisPhoneLevel = PhoneLevel.ePL_Low;
            if (GPU.Contains("Mali-T6"))
                thisPhoneLevel = PhoneLevel.ePL_Low;
            else if (GPU.Contains("Mali-T7"))
                thisPhoneLevel = PhoneLevel.ePL_Middle;
            else if (GPU.Contains("Mali-T8"))
                thisPhoneLevel = PhoneLevel.ePL_High;
            return thisPhoneLevel;
        }

        /// <summary>
        /// Only the GX 6, GE 7 and GT 7 families reach ePL_High; every other PowerVR name stays
        /// ePL_Low.
        /// </summary>
        static PhoneLevel Get_Imagination_DefaultLevel(string GPU)
        {
            PhoneLevel thisPhoneLevel = PhoneLevel.ePL_Low;
            if (GPU.Contains("PowerVR G 6"))
                thisPhoneLevel = PhoneLevel.ePL_Low;
            else if (GPU.Contains("PowerVR GX 6") || GPU.Contains("PowerVR GE 7") || GPU.Contains("PowerVR GT 7"))
                thisPhoneLevel = PhoneLevel.ePL_High;
            return thisPhoneLevel;
        }

        static PhoneLevel Get_Qualcomm_DefaultLevel(string GPU)
        {
            PhoneLevel thisPhoneLevel = PhoneLevel.ePL_Low;
            // "Adreno (TM) 53" is tested before the broader "Adreno (TM) 5". For example, "Adreno
            // (TM) 530" becomes ePL_High, while "Adreno (TM) 510" falls through to ePL_Middle.
            if (GPU.Contains("Adreno (TM) 4") || GPU.Contains("Adreno (TM) 3"))
                thisPhoneLevel = PhoneLevel.ePL_Low;
            else if (GPU.Contains("Adreno (TM) 53"))
                thisPhoneLevel = PhoneLevel.ePL_High;
            else if (GPU.Contains("Adreno (TM) 5"))
                thisPhoneLevel = PhoneLevel.ePL_Middle;
            return thisPhoneLevel;
        }
    }
}
