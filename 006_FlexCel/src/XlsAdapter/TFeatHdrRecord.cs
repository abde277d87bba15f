namespace FlexCel.XlsAdapter
{
    internal class TFeatHdrRecord : TxBaseRecord
    {
        protected TFeatHdrRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
            : base(aId, aData, aContinueRec)
        {
        }

        /// <summary>
        /// Picks the record class from the feature type in data byte 12. Only ProtectedArea gets its
        /// own class; every other or unknown type, and any record under 13 bytes, stays a plain
        /// TFeatHdrRecord.
        /// </summary>
        internal static TBaseRecord CreateAndCheck(int aId, byte[] aData, TContinueRecord aContinueRec)
        {
            if (aData.Length < 13) //we check for less to make sure we leave it as a TFeatHdrRecord if it is TFeatHdrRecord11.
                return new TFeatHdrRecord(aId, aData, aContinueRec);

            switch ((SharedFeatureType)aData[12])
            {
                case SharedFeatureType.ProtectedArea:
                    return new TSheetProtectRecord(aId, aData, aContinueRec);
                case SharedFeatureType.Fbinary:
                    return new TFeatHdrRecord(aId, aData, aContinueRec);
                case SharedFeatureType.Pseudo2003Protection:
                    return new TFeatHdrRecord(aId, aData, aContinueRec);
                case SharedFeatureType.XLS_attributes:
                    return new TFeatHdrRecord(aId, aData, aContinueRec);
            }
            return new TFeatHdrRecord(aId, aData, aContinueRec);
        }
    }
}
