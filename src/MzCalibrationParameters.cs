/*
 * Holds the m/z calibration settings and turns them into a fixed binary layout and into a short
 * text tag.
 */
using System;
using System.Globalization;
using System.IO;

namespace BrukerClientCommon
{
    public class MzCalibrationParameters
    {
        public bool Calibrate { get; set; }
        public double IntensityCutoff { get; set; }
        public double MzWindow { get; set; }
        public double CalibrationMz1 { get; set; }
        public double CalibrationMz2 { get; set; }
        public int CalibrationCharge1 { get; set; }
        public int CalibrationCharge2 { get; set; }

        public byte[] Serialize()
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            // The fields follow a leading int 1 in this fixed order. BinaryWriter writes 4 bytes
            // per int, 1 per bool and 8 per double, so the array is 4+1+8+8+8+8+4+4 = 45 bytes.
            w.Write(1); //Version
            w.Write(Calibrate);
            w.Write(IntensityCutoff);
            w.Write(MzWindow);
            w.Write(CalibrationMz1);
            w.Write(CalibrationMz2);
            w.Write(CalibrationCharge1);
            w.Write(CalibrationCharge2);
            w.Flush();
            return ms.ToArray();
        }

        public string ImportTag()
        {
            var tag = string.Empty;
            // Without calibration the tag is empty. With it, the six values are formatted
            // invariantly; for example, a cutoff of 100, window 0.5, m/z 200 and 400 and charges 1
            // and 1 give ".LM100_0.5_200_400_1_1".
            if (Calibrate)
            {
                tag = string.Format(CultureInfo.InvariantCulture, ".LM{0}_{1}_{2}_{3}_{4}_{5}",
                    IntensityCutoff, MzWindow, CalibrationMz1, CalibrationMz2, CalibrationCharge1,
                    CalibrationCharge2);
                // The formatted text is replaced by a dot plus its hash code, which keeps the tag
                // short. The hash can be negative, giving a tag like ".-123".
                tag = "." + tag.GetHashCode().ToString(CultureInfo.InvariantCulture);
            }
            return tag;
        }
    }
}
