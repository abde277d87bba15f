/*
 * Bundles optional extra picture data in a struct whose Clone calls each set field's own Clone and
 * leaves unset fields null, so the copy does not hold the original's references.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    internal struct TBlipExtra
    {
		public TBlipTransformList Transforms;
		public TBlipPhotoLayer PhotoLayer;
		public TSVGBlip SVGBlip;
		public string[] FutureStorage;

		public TBlipExtra Clone()
		{
			TBlipExtra Result = new TBlipExtra();
			Result.Transforms = null;
			if (Transforms != null)
			{
				Result.Transforms = Transforms.Clone();
			}

			Result.PhotoLayer = null;
			if (PhotoLayer != null)
			{
				Result.PhotoLayer = PhotoLayer.Clone();
			}

			// Like the other fields, SVGBlip is cloned only when present.
			Result.SVGBlip = SVGBlip != null ? SVGBlip.Clone() : null;

			Result.FutureStorage = null;
			if (FutureStorage != null)
			{
				// Copies into a fresh array so that editing the clone's slots does not touch the
				// source, while the string elements themselves stay shared.
				Result.FutureStorage = new string[FutureStorage.Length];
				FutureStorage.CopyTo(Result.FutureStorage, 0);
			}

			return Result;
		}

    }
	

}
