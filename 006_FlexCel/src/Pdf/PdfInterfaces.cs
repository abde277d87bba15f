using System.Collections.Generic;
using System.Collections;
using System.Security.Cryptography;
using FlexCel.Core;
using System.Security.Permissions;

namespace FlexCel.Pdf
{
    #region Delegates

    
    #region FontEmbedEventHandler
    /// <summary>
    /// A method that receives an <see cref="FontEmbedEventArgs"/> event. 
    /// </summary>
    public delegate void FontEmbedEventHandler(object sender, FontEmbedEventArgs e);
    #endregion

    #region GetFontDataEventHandler
    /// <summary>
    /// A method that receives an <see cref="GetFontDataEventArgs"/> event. 
    /// </summary>
    public delegate void GetFontDataEventHandler(object sender, GetFontDataEventArgs e);
    #endregion
	#region GetFontFolderEventHandler
	/// <summary>
	/// A method that receives an <see cref="GetFontFolderEventArgs"/> event. 
	/// </summary>
	public delegate void GetFontFolderEventHandler(object sender, GetFontFolderEventArgs e);
	#endregion
	#endregion

	#region Interfaces
	#region IPdfTagger
	/// <summary>
	/// Used to define structured tags in a PDF document.
	/// </summary>
	public interface IPdfTagger
	{
		/// <summary>
		/// Returns count unused ids. Only call this on method <see cref="IPdfTagActions.DefineRoles(IPdfRoleTag)"/> 
		/// </summary>
		int GetObjectIds(int count);

		/// <summary>
		/// Defines a structured tag, bound to an object in the PDF File s.t <c>6 0 R</c>.
		/// </summary>
		void AddStructTag(int objId, int parentObjId, IEnumerable<int> childrenObjIds, string name, string altText);
	}
	#endregion

	#region IPdfPageTagger
	/// <summary>
	/// Helper interface for adding tags in the page of a document.
	/// </summary>
	public interface IPdfPageTagger: IPdfTagger
	{
		/// <summary>
		/// Defines a content tag, which is the smallest tag and part of a mcid.
		/// </summary>
		void AddContentTag(int objId, int parentObjId, int childMcId, string name, string altText);
	}
	#endregion

	#region IPdfRoleTag
	/// <summary>
	/// Used to define the roles of the tags in a PDF document.
	/// </summary>
	public interface IPdfRoleTag
	{
		/// <summary>
		/// Adds a role definition. Roles may not start with Pdf (case insensitive)
		/// </summary>
		void AddRole(string name, string map);
	}
	#endregion
	
	#region IPdfTagActions
	/// <summary>
	/// Actions called while the tags of a PDF document are written.
	/// </summary>
	public interface IPdfTagActions
	{
		/// <summary>
		/// Called for each page of the document that has structured tags.
		/// </summary>
		void TagsInPage(int pageNumber, IPdfPageTagger tagger);

		/// <summary>
		/// Called once the tags have been established. This is to dispose any resources allocated in the tags calls
		/// </summary>
		void TagsTeardown(IPdfTeardownTagger tagger);

		/// <summary>
		/// Called before any page tags calls, after GetObjectIds have been called. This is used to determine which object ids are used for roles definitions
		/// </summary>
		void DefineRoles(IPdfRoleTag role);
	}
	#endregion
	#endregion
}
