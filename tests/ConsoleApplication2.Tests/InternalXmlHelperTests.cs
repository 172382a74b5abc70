/*
 * Tests that InternalXmlHelper.RemoveNamespaceAttributes strips xmlns declarations from the
 * elements of a sequence. It matches each declaration against parallel arrays of in-scope prefixes
 * and namespaces, and moves some declarations into a list the caller owns. One test passes a
 * List<object> that mixes elements and text. The other passes a List<XElement>, so both sequence
 * forms are covered.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ConsoleApplication2.My;
using Xunit;

namespace ConsoleApplication2.Tests
{
    public class InternalXmlHelperTests
    {
        private static readonly XNamespace P = "urn:p";
        private static readonly XNamespace Q = "urn:q";

        /// <summary>
        /// Builds an element whose only attribute is an xmlns:prefix declaration binding prefix to
        /// ns.
        /// </summary>
        private static XElement Declaring(string name, string prefix, XNamespace ns)
        {
            return new XElement(name, InternalXmlHelper.CreateNamespaceAttribute(XNamespace.Xmlns + prefix, ns));
        }

        [Fact]
        public void RemoveNamespaceAttributesOnAMixedSequenceDropsInScopeAndMovesOtherDeclarations()
        {
            XElement inScope = Declaring("a", "p", P);
            XElement notInScope = Declaring("b", "q", Q);
            var attributes = new List<XAttribute>();

            // Prefix "p" is in scope as P, so a's identical declaration is simply dropped. b's q
            // declaration is out of scope, so it leaves b and is appended to attributes.
            object result = InternalXmlHelper.RemoveNamespaceAttributes(
                new[] { "p" }, new[] { P }, attributes, new List<object> { inScope, notInScope, "text" });
            object[] items = ((IEnumerable)result).Cast<object>().ToArray();

            Assert.Equal(new object[] { inScope, notInScope, "text" }, items);
            Assert.False(inScope.HasAttributes);
            Assert.False(notInScope.HasAttributes);
            XAttribute moved = Assert.Single(attributes);
            Assert.Equal("q", moved.Name.LocalName);
            Assert.Equal(Q.NamespaceName, moved.Value);
        }

        [Fact]
        public void RemoveNamespaceAttributesOnAnElementSequenceKeepsADeclarationWhosePrefixIsBoundElsewhere()
        {
            XElement rebound = Declaring("a", "p", Q);
            var attributes = new List<XAttribute>();

            // The element redeclares in-scope prefix "p" but binds it to Q, so the declaration is
            // not redundant and must stay on the element.
            object result = InternalXmlHelper.RemoveNamespaceAttributes(
                new[] { "p" }, new[] { P }, attributes, new List<XElement> { rebound });

            Assert.Equal(new[] { rebound }, ((IEnumerable<XElement>)result).ToArray());
            Assert.Equal(Q.NamespaceName, rebound.Attribute(XNamespace.Xmlns + "p").Value);
            Assert.Empty(attributes);
        }
    }
}
