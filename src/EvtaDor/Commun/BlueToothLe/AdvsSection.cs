/*
 * Holds one advertisement section as a type byte plus its data bytes; the copy constructor
 * allocates a new array, so changing the copy leaves the source intact, and it throws if the
 * source or its DataValues is null.
 */
using System;


namespace EvtaDor.Commun.BlueToothLe
{
    public class AdvsSection
    {
        public AdvsSection()
        {

        }
        public AdvsSection(AdvsSection section)
        {
            DataType = section.DataType;
            DataValues = new byte[section.DataValues.Length];

            Array.Copy(section.DataValues, DataValues, section.DataValues.Length);
        }
        public byte DataType { get; set; }
        public byte[] DataValues { get; set; }
    }

}
