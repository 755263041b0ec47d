/*
 * Orders Dicom objects by a key chosen with a string such as "Se>SL>Im". Each criterion compares
 * one field and moves to the next only on a tie.
 */
using System;
using System.Collections.Generic;

namespace VELLENEXDicom {
    public class DicomComparer : IComparer<Dicom> {
        private int criterion;
        /// <summary>
        /// Any string other than these four throws, so criterion is always 0, 1, 2 or 4.
        /// </summary>
        public DicomComparer(string s) {
            if (s == "Se>Im")     { this.criterion = 0; return; }
            if (s == "Se>SL>Im")  { this.criterion = 1; return; }
            if (s == "SL>Se>Im")  { this.criterion = 2; return; }
            if (s == "Se>Ec>Im")  { this.criterion = 4; return; }
            throw new VELLENEX.DicomComparerException("DicomComparer took an illegal parameter.");
        }
    	public int Compare(Dicom dx, Dicom dy) {
            double res;
    	    switch (criterion) {
			case 0: res = dx.SeriesID - dy.SeriesID;
				if (res == 0) res = dx.ImageID - dy.ImageID;
				if (res == 0) res = dx.FileName.CompareTo(dy.FileName);
				break;
			case 1: res = dx.SeriesID - dy.SeriesID;
				if (res == 0) res = dx.SliceLocation - dy.SliceLocation;
				if (res == 0) res = dx.ImageID - dy.ImageID;
				break;
			case 2: res = dx.SliceLocation - dy.SliceLocation;
				if (res == 0) res = dx.SeriesID - dy.SeriesID;
				if (res == 0) res = dx.ImageID - dy.ImageID;
				break;
			case 4: res = dx.SeriesID - dy.SeriesID;
				if (res == 0) res = dx.EchoNumber - dy.EchoNumber;
				if (res == 0) res = dx.ImageID - dy.ImageID;
				break;
    	    default: res = 0; break;
            }
            // Only the sign of res is kept, e.g. ImageID 7 against 2 gives 5 and returns 1. Only
            // criterion 0 falls back to FileName.
            return res > 0 ? 1 : (res < 0 ? -1 : 0);
    	}
    }
}
