/*
 * Holds four readonly strings describing a sheet relationship target: URI, content type,
 * relationship type and start element, each set once by the constructor.
 */
using System;

namespace FlexCel.XlsAdapter
{
    internal class TSheetRelationship
    {
        internal readonly string Uri;
        internal readonly string ContentType;
        internal readonly string RelationshipType;
        internal readonly string StartElement;


        internal TSheetRelationship(string aUri, string aContentType, string aRelationshipType, string aStartElement)
            
        {
            Uri = aUri;
            ContentType = aContentType;
            RelationshipType = aRelationshipType;
            StartElement = aStartElement;
        }
    }

}
