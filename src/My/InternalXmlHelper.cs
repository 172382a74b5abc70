/*
 * Supports LINQ to XML work by reading or writing the value or an attribute of the first element
 * in a sequence, building attributes, and pruning namespace declarations.
 * RemoveNamespaceAttributes takes an inherited scope as parallel prefix and namespace arrays plus
 * a list of declarations already made. It removes each annotated xmlns attribute that repeats a
 * declaration in scope, keeps ones that rebind a prefix, and moves the rest into that list. The
 * object overload dispatches to the element overload or to the sequence overload, which maps items
 * lazily through a closure holding the same scope and list, so that list is shared and grows
 * across the elements processed.
 */
namespace ConsoleApplication2.My {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;


    [DebuggerNonUserCode()]
    [EditorBrowsable(EditorBrowsableState.Never)]
    sealed partial class InternalXmlHelper {
        //NOTE: This class is just a collection of helpers for working with embedded XML.
        //      It is not meant to be used directly from your code.

        // We should not be able to create instances of this class
        [EditorBrowsable(EditorBrowsableState.Never)]
        private InternalXmlHelper() {
        }

        /// <summary>
        /// Only the first element is read; an empty sequence returns null rather than throwing.
        /// </summary>
        public static string get_Value(IEnumerable<System.Xml.Linq.XElement> source) {
            foreach(System.Xml.Linq.XElement x in source) {
                return x.Value;
            }
            // the list has to be empty if we ever fall to this
            return null;
        }

        /// <summary>
        /// Only the first element is written; an empty sequence leaves nothing changed.
        /// </summary>
        public static void set_Value(IEnumerable<System.Xml.Linq.XElement> source, string value) {
            foreach(System.Xml.Linq.XElement x in source) {
                x.Value = value;
                break;
            }
        }

        /// <summary>
        /// Reads the named attribute of the first element; the explicit string conversion yields
        /// null when the attribute is missing, as does an empty sequence.
        /// </summary>
        public static string get_AttributeValue(IEnumerable<System.Xml.Linq.XElement> source, System.Xml.Linq.XName name) {
            foreach(System.Xml.Linq.XElement x in source) {
                return (string)x.Attribute(name);
            }
            // the list has to be empty if we ever fall to this
            return null;
        }

        /// <summary>
        /// Updates only the first element; XElement.SetAttributeValue removes the attribute when
        /// value is null.
        /// </summary>
        public static void set_AttributeValue(IEnumerable<System.Xml.Linq.XElement> source, System.Xml.Linq.XName name, string value) {
            foreach(System.Xml.Linq.XElement x in source) {
                x.SetAttributeValue(name, value);
                break;
            }
        }

        public static string get_AttributeValue(System.Xml.Linq.XElement source, System.Xml.Linq.XName name) {
            return (string)source.Attribute(name);
        }

        public static void set_AttributeValue(System.Xml.Linq.XElement source, System.Xml.Linq.XName name, string value) {
            source.SetAttributeValue(name, value);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static System.Xml.Linq.XAttribute CreateAttribute(System.Xml.Linq.XName name, object value) {
            // A null value yields no attribute instead of the ArgumentNullException the XAttribute
            // constructor throws for null.
            if (value == null) {
                return null;
            }
            else {
                return new System.Xml.Linq.XAttribute(name, value);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static System.Xml.Linq.XAttribute CreateNamespaceAttribute(System.Xml.Linq.XName name, System.Xml.Linq.XNamespace ns) {
            System.Xml.Linq.XAttribute xmlns = new System.Xml.Linq.XAttribute(name, ns.NamespaceName);
            // The XNamespace annotation is what RemoveNamespaceAttributes looks for; xmlns
            // attributes without it are never removed or moved.
            xmlns.AddAnnotation(ns);
            return xmlns;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static object RemoveNamespaceAttributes(
            string[] inScopePrefixes,
            System.Xml.Linq.XNamespace[] inScopeNs,
            List<System.Xml.Linq.XAttribute> attributes,
            object obj) {
            // Objects that are neither an element nor a sequence, and null, come back unchanged.
            if(obj != null) {
                System.Xml.Linq.XElement elem = obj as System.Xml.Linq.XElement;
                if(elem != null) {
                    return RemoveNamespaceAttributes(inScopePrefixes, inScopeNs, attributes, elem);
                }

                System.Collections.IEnumerable enumerable = obj as System.Collections.IEnumerable;
                if(enumerable != null) {
                    return RemoveNamespaceAttributes(inScopePrefixes, inScopeNs, attributes, enumerable);
                }
            }
            return obj;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static System.Xml.Linq.XElement RemoveNamespaceAttributes(
            string[] inScopePrefixes,
            System.Xml.Linq.XNamespace[] inScopeNs,
            List<System.Xml.Linq.XAttribute> attributes,
            System.Xml.Linq.XElement e) {
            if(e != null) {

                System.Xml.Linq.XAttribute xa = e.FirstAttribute;
                while(xa != null) {
                    // The next attribute is fetched before any Remove, since a removed attribute
                    // is detached and can no longer lead to its former siblings.
                    System.Xml.Linq.XAttribute xaNext = xa.NextAttribute;

                    if(xa.IsNamespaceDeclaration) {
                        System.Xml.Linq.XNamespace ns = xa.Annotation<System.Xml.Linq.XNamespace>();
                        // For an xmlns:p declaration the local name is the prefix p, which is
                        // compared against the known prefixes.
                        string prefix = xa.Name.LocalName;
                        if (ns != null) {
                            // search the inherited scope for a match
                            if(inScopePrefixes != null && inScopeNs != null) {
                                // inScopePrefixes and inScopeNs are read at the same index, so
                                // each prefix pairs with the namespace at its position; inScopeNs
                                // must be at least as long as inScopePrefixes.
                                int cInheritedNamespacesMinusOne = inScopePrefixes.Length - 1;
                                int inheritedNamespacesCounter = 0;
                                while(inheritedNamespacesCounter <= cInheritedNamespacesMinusOne) {
                                    string inheritedPrefix = inScopePrefixes[inheritedNamespacesCounter];
                                    System.Xml.Linq.XNamespace inheritedNS = inScopeNs[inheritedNamespacesCounter];
                                    // The first matching prefix decides: the same namespace makes
                                    // the declaration redundant so it is removed, a different one
                                    // rebinds the prefix so it stays on the element; either way xa
                                    // is set to null to mark it handled and skip the later checks.
                                    if(prefix.Equals(inheritedPrefix)) {
                                        // XNamespace instances are atomized, so == is true exactly
                                        // when both name the same namespace URI.
                                        if(ns == inheritedNS) {
                                            xa.Remove();
                                        }
                                        xa = null;
                                        break;
                                    }
                                    inheritedNamespacesCounter = inheritedNamespacesCounter + 1;
                                }
                            }
                            if(xa != null) {
                                // Not found in the inherited namespace scope.  Check local attributes.
                                if(attributes != null) {
                                    // Same rule against declarations already collected in
                                    // attributes, but entries without an XNamespace annotation are
                                    // skipped.
                                    int cAttributesMinusOne = attributes.Count - 1;
                                    int attributesCounter = 0;
                                    while(attributesCounter <= cAttributesMinusOne) {
                                        System.Xml.Linq.XAttribute attr = attributes[attributesCounter];
                                        string attrLocalName = attr.Name.LocalName;
                                        System.Xml.Linq.XNamespace attrNS = attr.Annotation<System.Xml.Linq.XNamespace>();
                                        if(attrNS != null) {
                                            if(prefix.Equals(attrLocalName)) {
                                                if(ns == attrNS) {
                                                    xa.Remove();
                                                }
                                                xa = null;
                                                break;
                                            }
                                        }
                                        attributesCounter = attributesCounter + 1;
                                    }
                                }
                                // Not in scope anywhere, so declare it on the element and update the context.
                                if(xa != null) {
                                    xa.Remove();
                                    attributes.Add(xa);
                                }
                            }
                        }
                    }
                    // Continues from the saved sibling even when xa was set to null or removed.
                    xa = xaNext;
                }
            }
            return e;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static System.Collections.IEnumerable RemoveNamespaceAttributes(
            string[] inScopePrefixes,
            System.Xml.Linq.XNamespace[] inScopeNs,
            List<System.Xml.Linq.XAttribute> attributes,
            System.Collections.IEnumerable obj) {
            // A null sequence is returned unchanged; the items are mapped lazily, so the
            // declarations are handled when the result is enumerated.
            if(obj != null) {
                // The closure captures the scope arrays and the shared attributes list so Select
                // can apply the element overload per item.
                RemoveNamespaceAttributesClosure closure = new RemoveNamespaceAttributesClosure(inScopePrefixes, inScopeNs, attributes);
                IEnumerable<System.Xml.Linq.XElement> elems = obj as IEnumerable<System.Xml.Linq.XElement>;
                if(elems != null) {
                    // A typed element sequence keeps XElement results.
                    return System.Linq.Enumerable.Select(elems, closure.ProcessXElement);
                }
                else {
                    // Any other sequence is viewed as objects; ProcessObject passes non-element
                    // items through untouched.
                    return System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<object>(obj), closure.ProcessObject);
                }
            }
            return obj;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode()]
        private sealed class RemoveNamespaceAttributesClosure {
            private readonly string[] m_inScopePrefixes;
            private readonly System.Xml.Linq.XNamespace[] m_inScopeNs;
            private readonly List<System.Xml.Linq.XAttribute> m_attributes;

            [EditorBrowsable(EditorBrowsableState.Never)]
            internal RemoveNamespaceAttributesClosure(
                string[] inScopePrefixes,
                System.Xml.Linq.XNamespace[] inScopeNs,
                List<System.Xml.Linq.XAttribute> attributes) {
                m_inScopePrefixes = inScopePrefixes;
                m_inScopeNs = inScopeNs;
                m_attributes = attributes;
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            internal System.Xml.Linq.XElement ProcessXElement(System.Xml.Linq.XElement elem) {
                return InternalXmlHelper.RemoveNamespaceAttributes(m_inScopePrefixes, m_inScopeNs, m_attributes, elem);
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            internal object ProcessObject(object obj) {
                System.Xml.Linq.XElement elem = obj as System.Xml.Linq.XElement;
                if(elem != null) {
                    return InternalXmlHelper.RemoveNamespaceAttributes(m_inScopePrefixes, m_inScopeNs, m_attributes, elem);
                }
                else {
                    return obj;
                }
            }
        }
    }
}
