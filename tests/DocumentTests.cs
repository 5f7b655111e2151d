/*
 * Checks that setting a created Document's Title or Content to null throws ConstraintException, so
 * neither can be cleared after creation.
 */
using System.Data;
using DbExample.Web.Models;
using Xunit;

namespace DbExample.Web.Tests {
    public class DocumentTests {
        [Fact]
        public void MissingTitleOrContentIsRefused() {
            var document = Document.CreateDocument(0, "title", "content");
            Assert.Throws<ConstraintException>(() => document.Title = null);
            Assert.Throws<ConstraintException>(() => document.Content = null);
        }
    }
}
