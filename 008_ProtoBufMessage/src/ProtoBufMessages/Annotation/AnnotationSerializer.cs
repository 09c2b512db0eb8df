/*
 * Moves ink annotation stroke collections between protobuf-net binary form and an XAML-style XML
 * string. Serialize writes the collection as protobuf to a caller's stream, and
 * Deserialize(byte[]) reads it back from a non-empty byte array. Deserialize(StrokeCollection)
 * goes the other way into text: it walks each stroke and its stylus points and writes nested XML
 * elements into a StringBuilder. It takes every element and attribute name from the lookup tables
 * of the nested Message class, which its static constructor fills once before first use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using System.Text;
using ProtoBuf;
using ProtoBuf.Message;

namespace ProtoBufMessages.Annotation
{
    public class AnnotationSerializer
    {
        /// <summary>
        /// Maps the enum keys used by the XML writer to the literal element and attribute names
        /// placed in the output.
        /// </summary>
        private static class Message
        {
            public enum ATTRIBUTE_NAME
            {
                WIDTH,
                HEIGHT,
                COLOR,
                OUTLINE_COLOR,
                X,
                Y
            }

            public enum ELEMENT_NAME
            {
                STROKE_COLLECTION,
                STROKE,
                STROKE_DRAWING_ATTRIBUTES,
                DRAWING_ATTRIBUTES,
                STROKE_STYLUS_POINTS,
                STYLUS_POINT_COLLECTION,
                STYLUS_POINT
            }

            /// <summary>
            /// Keyed by ATTRIBUTE_NAME; every enum member gets an entry in the static constructor,
            /// so indexing with any member succeeds.
            /// </summary>
            public static readonly Dictionary<ATTRIBUTE_NAME, string> ATTRIBUTES;

            /// <summary>
            /// Keyed by ELEMENT_NAME. The dotted names such as Stroke.DrawingAttributes are written
            /// as plain local names, in the XAML property-element style.
            /// </summary>
            public static readonly Dictionary<ELEMENT_NAME, string> ELEMENTS;

            /// <summary>
            /// Used only on the root StrokeCollection element; the children pass no namespace and
            /// so fall under the default namespace the root declares.
            /// </summary>
            public static readonly string NAMESPACE = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

            /// <summary>
            /// Fills both tables exactly once, before the first access to Message. A key added to
            /// either enum without an entry here would make the writer's lookup throw
            /// KeyNotFoundException.
            /// </summary>
            static Message()
            {
                ATTRIBUTES = new Dictionary<ATTRIBUTE_NAME, string>();
                ATTRIBUTES.Add(ATTRIBUTE_NAME.COLOR, "Color");
                ATTRIBUTES.Add(ATTRIBUTE_NAME.HEIGHT, "Height");
                ATTRIBUTES.Add(ATTRIBUTE_NAME.OUTLINE_COLOR, "OutlineColor");
                ATTRIBUTES.Add(ATTRIBUTE_NAME.WIDTH, "Width");
                ATTRIBUTES.Add(ATTRIBUTE_NAME.X, "X");
                ATTRIBUTES.Add(ATTRIBUTE_NAME.Y, "Y");

                ELEMENTS = new Dictionary<ELEMENT_NAME, string>();
                ELEMENTS.Add(ELEMENT_NAME.STROKE_COLLECTION, "StrokeCollection");
                ELEMENTS.Add(ELEMENT_NAME.STROKE, "Stroke");
                ELEMENTS.Add(ELEMENT_NAME.STROKE_DRAWING_ATTRIBUTES, "Stroke.DrawingAttributes");
                ELEMENTS.Add(ELEMENT_NAME.DRAWING_ATTRIBUTES, "DrawingAttributes");
                ELEMENTS.Add(ELEMENT_NAME.STROKE_STYLUS_POINTS, "Stroke.StylusPoints");
                ELEMENTS.Add(ELEMENT_NAME.STYLUS_POINT_COLLECTION, "StylusPointCollection");
                ELEMENTS.Add(ELEMENT_NAME.STYLUS_POINT, "StylusPoint");
            }
        }

        private static XmlSerializer serializer;
        static AnnotationSerializer()
        {
            serializer = new XmlSerializer(typeof(StrokeCollection));
        }

        /// <summary>
        /// Writes protobuf-net binary starting at the stream's current position; the stream is
        /// neither rewound nor closed here, so the caller still owns it.
        /// </summary>
        public static void Serialize(Stream stream, StrokeCollection strokeCollection)
        {
            Serializer.Serialize<StrokeCollection>(stream, strokeCollection);
        }

        /// <summary>
        /// Deserialize method to stream Strokes containing annotation such as stylus points (such as ink and
        /// highlighter presentation pages).
        /// </summary>
        /// <param name="messageBytes">
        /// <see cref="byte[]"/> messageBytes</param>
        /// <returns>
        /// <see cref="StrokeCollection"/></returns>
        /// <exception cref="ArgumentException">If the annotation message bytes is not available.</exception>
        public static StrokeCollection Deserialize(byte[] messageBytes)
        {
            StrokeCollection strokeCollection;
            
            // A null or empty array is rejected with ArgumentException rather than returning an
            // empty collection, unlike NotePageSerializer.Deserialize.
            if (messageBytes != null && messageBytes.Length > 0)
            {
                // The MemoryStream only wraps the caller's array for the read and is disposed as
                // soon as deserialization ends.
                using (MemoryStream stream = new MemoryStream(messageBytes))
                {
                    strokeCollection = Serializer.Deserialize<StrokeCollection>(stream);
                }
            }
            else
            {
                throw new ArgumentException("AnnotationSerializer#Deserialize(byte[])] Null or zero-length byte array received.");
            }

            return strokeCollection;
        }

        /// <summary>
        /// Builds XML shaped as StrokeCollection &gt; Stroke &gt; (Stroke.DrawingAttributes &gt;
        /// DrawingAttributes[Width, Height, Color]) then (Stroke.StylusPoints &gt;
        /// StylusPointCollection &gt; StylusPoint[X, Y]). A null collection or a null Strokes list
        /// still yields a document with only the empty root element.
        /// </summary>
        public static String Deserialize(StrokeCollection strokeCollection)
        {
            StringBuilder writer = new StringBuilder();

            // The writer appends into the StringBuilder, whose text is returned once all elements
            // are closed and flushed.
            XmlWriter xmlWriter = XmlWriter.Create(writer);

            xmlWriter.WriteStartElement(
                AnnotationSerializer.Message.ELEMENTS[AnnotationSerializer.Message.ELEMENT_NAME.STROKE_COLLECTION],
                AnnotationSerializer.Message.NAMESPACE);

            if (strokeCollection != null)
            {
                List<Stroke> strokeList = strokeCollection.Strokes;
                if (strokeList != null)
                {
                    // The count is read once before the loop, so the list must not change while it
                    // is being written.
                    for (int a = 0, sizeA = strokeList.Count; a < sizeA; a++)
                {
                    Stroke stroke = strokeList[a];

                    // Each stroke opens three elements here; the matching WriteEndElement calls
                    // further down must stay in reverse order, or the nesting will come out wrong.
                    xmlWriter.WriteStartElement(AnnotationSerializer.Message.ELEMENTS[AnnotationSerializer.Message.ELEMENT_NAME.STROKE]);

                    xmlWriter.WriteStartElement(AnnotationSerializer.Message.ELEMENTS[AnnotationSerializer.Message.ELEMENT_NAME.STROKE_DRAWING_ATTRIBUTES]);

                    xmlWriter.WriteStartElement(AnnotationSerializer.Message.ELEMENTS[AnnotationSerializer.Message.ELEMENT_NAME.DRAWING_ATTRIBUTES]);

                    DrawingAttributes drawingAttributes = stroke.DrawingAttributes;
                    // With null drawing attributes the DrawingAttributes element is still written,
                    // only without attributes.
                    if (drawingAttributes != null)
                    {
                        // ToString uses the invariant culture, so the decimal separator in the XML
                        // is the same on every machine.
                        xmlWriter.WriteAttributeString(AnnotationSerializer.Message.ATTRIBUTES[AnnotationSerializer.Message.ATTRIBUTE_NAME.WIDTH],
                            drawingAttributes.Width.ToString(CultureInfo.InvariantCulture));

                        xmlWriter.WriteAttributeString(AnnotationSerializer.Message.ATTRIBUTES[AnnotationSerializer.Message.ATTRIBUTE_NAME.HEIGHT],
                            drawingAttributes.Height.ToString(CultureInfo.InvariantCulture));

                        Color color = drawingAttributes.Color;
                        if (color != null)
                        {
                            // Packs the channels as #AARRGGBB in uppercase hex, two digits each;
                            // for example A=255, R=0, G=128, B=255 gives "#FF0080FF".
                            xmlWriter.WriteAttributeString(AnnotationSerializer.Message.ATTRIBUTES[AnnotationSerializer.Message.ATTRIBUTE_NAME.COLOR],
                                String.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", color.A, color.R, color.G, color.B));
                        }
                    }

                    // Closes DrawingAttributes, then the next call closes
                    // Stroke.DrawingAttributes, so the stylus points become a sibling under
                    // Stroke.
                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteStartElement(AnnotationSerializer.Message.ELEMENTS[AnnotationSerializer.Message.ELEMENT_NAME.STROKE_STYLUS_POINTS]);

                    xmlWriter.WriteStartElement(AnnotationSerializer.Message.ELEMENTS[AnnotationSerializer.Message.ELEMENT_NAME.STYLUS_POINT_COLLECTION]);

                    List<StylusPoint> stylusPoints = stroke.StylusPoints;
                    // A null point list still leaves an empty StylusPointCollection element, so
                    // every Stroke has the same two children.
                    if (stylusPoints != null)
                    {
                        for (int idx = 0, size = stylusPoints.Count; idx < size; idx++)
                        {
                            StylusPoint stylusPoint = stylusPoints[idx];

                            xmlWriter.WriteStartElement(AnnotationSerializer.Message.ELEMENTS[AnnotationSerializer.Message.ELEMENT_NAME.STYLUS_POINT]);
                            // Uses invariant-culture formatting, like Width and Height.
                            xmlWriter.WriteAttributeString(AnnotationSerializer.Message.ATTRIBUTES[AnnotationSerializer.Message.ATTRIBUTE_NAME.X], stylusPoint.X.ToString(CultureInfo.InvariantCulture));
                            xmlWriter.WriteAttributeString(AnnotationSerializer.Message.ATTRIBUTES[AnnotationSerializer.Message.ATTRIBUTE_NAME.Y], stylusPoint.Y.ToString(CultureInfo.InvariantCulture));

                            xmlWriter.WriteEndElement();
                        }
                    }

                    // Closes StylusPointCollection, then Stroke.StylusPoints, then Stroke,
                    // mirroring the three opens made for this stroke's points.
                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteEndElement();
                }
            }
            }
            
            // Closes the root StrokeCollection element opened before the loop.
            xmlWriter.WriteEndElement();

            // Flush pushes any buffered output into the StringBuilder; without it the returned
            // string could miss the closing tags.
            xmlWriter.Flush();

            return writer.ToString();
        }
    }
}
