using System.Drawing;
using System;
using System.IO;

namespace FlexCel.Core
{
		#region Embedded Objects
	/// <summary>
	/// Provides a way to get shapes and images embedded in the current format
	/// </summary>
	public interface IEmbeddedObjects
	{
		/// <summary>
		/// Number of shapes embedded in an Excel file
		/// </summary>
		/// <remarks>Shapes can include for example polygons, text boxes, arrows, etc.</remarks>
		int ObjectCount {get;}

		/// <summary>
		/// Gets the properties of a shape on a format.
		/// </summary>
		/// <param name="objectIndex">The 0 based index of the shape.</param>
		/// <param name="GetShapeOptions">Specifies if the Shape options are to be populated.</param>
		/// <returns>The properties of the shape.</returns>
		[Owner]
		TShapeProperties GetObjectProperties(int objectIndex, bool GetShapeOptions);

		/// <summary>
		/// Sets a new text for a shape.
		/// </summary>
		/// <param name="objectIndex">The 0 based index of the shape.</param>
		/// <param name="objectPath">The path of the object Needed for formats like Docx, where an object can be at different levels.</param>
		/// <param name="text">The text to set</param>
		void SetObjectText(int objectIndex, string objectPath, string text);

		/// <summary>
		/// Sets a new text for a shape.
		/// </summary>
		/// <param name="objectIndex">The 0 based index of the shape.</param>
		/// <param name="objectPath">The path of the object Needed for formats like Docx, where an object can be at different levels.</param>
		/// <param name="text">The text to set. If null or empty it will set no text (but a text can be assigned manually).</param>
		void SetObjectText(int objectIndex, string objectPath, TRichString text);

		/// <summary>
		/// Sets a new text for a shape, including formatting.
		/// </summary>
		/// <param name="objectIndex">The 0 based index of the shape.</param>
		/// <param name="objectPath">The path of the object Needed for formats like Docx, where an object can be at different levels.</param>
		/// <param name="text">The text to set. If null or empty it will set no text (but a text can be assigned manually).</param>
		void SetObjectText(int objectIndex, string objectPath, TDrawingRichString text);


		/// <summary>
		/// Deletes a shape.
		/// </summary>
		/// <param name="objectIndex">The 0 based index of the shape.</param>
		void DeleteObject(int objectIndex);


		/// <summary>
		/// Deletes a shape.
		/// </summary>
		/// <param name="objectIndex">The 0 based index of the shape.</param>
		/// <param name="objectPath">The path of the object Needed for formats like Docx, where an object can be at different levels.</param>
		void DeleteObject(int objectIndex, string objectPath);

		/// <summary>
		/// Number of images in this file.
		/// </summary>
		int ImageCount {get;}

		/// <summary>
		/// Retrieves an image contained in this file. Use ImageCount to get a valid imageIndex
		/// </summary>
		/// <param name="imageIndex">The image index.</param>
		/// <param name="objectPath">The path of the object.</param>
		/// <param name="imageType">Type of returned image</param>
		/// <param name="outStream">A stream where image data will be stored.</param>
		/// <param name="usesObjectIndex">False if the index is the number of the image, true if it is an object index.</param>
		void GetImage(int imageIndex, string objectPath, ref TXlsImgType imageType, System.IO.Stream outStream, bool usesObjectIndex);


		/// <summary>
		/// Returns true if the image has an alternate format, like Emf.
		/// </summary>
		/// <param name="imageIndex">The image index.</param>
		/// <param name="objectPath">The path of the object.</param>
		/// <param name="usesObjectIndex">False if the index is the number of the image, true if it is an object index.</param>
		/// <returns>True if the image has an alternate format.</returns>
		bool HasImageAlternate(int imageIndex, string objectPath, bool usesObjectIndex);


		/// <summary>
		/// Returns an image alternate format for the image. Image alternates are images that are only drawn inside some applications.
		/// </summary>
		/// <param name="imageIndex">The image number.</param>
		/// <param name="objectPath">The object path of the image.</param>
		/// <param name="imageType">The type of image.</param>
		/// <param name="outStream">A stream where image data will be stored.</param>
		/// <param name="usesObjectIndex">false if imageIndex is an index into GetImageNo, true if it is an index into ObjectNo.</param>
		void GetImageAlternate(int imageIndex, string objectPath, out TXlsImgType imageType, System.IO.Stream outStream, bool usesObjectIndex);


		/// <summary>
		/// Adds an alternate image for the image, like an emf image.
		/// </summary>
		/// <param name="PNGData">The PNG data of the image. If empty the last added image will be used.</param>
		/// <param name="imageProperties">Size and format of the image we are passing.</param>
		/// <param name="aSVGBlip">The SVG Blip in Excel 2019</param>
		void AddImageAlternate(byte[] PNGData, TImageProperties imageProperties, TSVGBlip aSVGBlip);

		/// <summary>
		/// Gets information about an image in this file.
		/// </summary>
		/// <param name="imageIndex">The image index.</param>
		/// <returns>A <see cref="TImageProperties"/> containing the information about the image.</returns>
		TImageProperties GetImageProperties(int imageIndex);

		/// <summary>
		/// Deletes an image from the file.
		/// </summary>
		/// <remarks>If the image is an embedded image in a shape (not a cell image) and the shape becomes empty, the shape will also be removed.</remarks>
		/// <param name="imageIndex">The image index.</param>
		void DeleteImage(int imageIndex);

		/// <summary>
		/// The cell reference to which this shape is linked.
		/// </summary>
		string GetShapeLinkedCell(int objectIndex, string objectPath);

		/// <summary>
		/// Sets the shape linked cell.
		/// </summary>
		/// <param name="objectIndex">The 0 based index of the shape.</param>
		/// <param name="objectPath">The path of the object Needed for formats like Docx, where an object can be at different levels.</param>
		/// <param name="linkedCell">The cell address.</param>
		void SetShapeLinkedCell(int objectIndex, string objectPath, string linkedCell);

		/// <summary>
		/// Converts a 1 based image index to an object path.
		/// </summary>
		/// <remarks>Can be used in embedded objects to retrieve information about an image embedded inside an object.</remarks>
		/// <param name="imageIndex">The 1 based image index to convert.</param>
		/// <returns>The logical object path of the image.</returns>
		string ImageIndexToObjectPath(int imageIndex);
	}
		#endregion

}
