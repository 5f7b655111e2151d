/*
 * Tests saving and reading Documents in a SQLite store, and skips them unless the process is x64.
 * xUnit builds a new instance for each test, so the constructor registers the provider and runs
 * the schema script first. Each test also gets its own GUID title, so its lookups match only the
 * rows it wrote.
 */
using System;
using System.Configuration;
using System.Data.Common;
using System.Data.Entity.Core.EntityClient;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using DbExample.Web.Models;
using Xunit;

namespace DbExample.Web.Tests {
    /// <summary>
    /// Makes xUnit skip the fact, with the given reason, whenever the process is not x64.
    /// </summary>
    public sealed class StoreFactAttribute : FactAttribute {
        public StoreFactAttribute() {
            if (RuntimeInformation.ProcessArchitecture != Architecture.X64) {
                this.Skip = "SQLite.Interop ships for x64 Linux only";
            }
        }
    }

    public class StoreTests {
        private readonly string title = Guid.NewGuid().ToString();

        public StoreTests() {
            DbProviderFactories.RegisterFactory("System.Data.SQLite", SQLiteFactory.Instance);
            using (var db = new documentsEntities()) {
                db.ExecuteStoreCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Models.DocumentsModel.sql")));
            }
        }

        [StoreFact]
        public void AddedDocumentsAreListedAndQueried() {
            using (var db = new documentsEntities()) {
                db.AddToDocuments(Document.CreateDocument(0, this.title, "one"));
                db.AddToDocuments(Document.CreateDocument(0, this.title + "!", "two"));
                db.SaveChanges();
            }
            using (var db = new documentsEntities()) {
                var ids = db.Documents.Select(d => d.DocumentID).ToList();
                // Ids come from the store: the 0 passed at creation must be replaced, and ids must
                // not repeat across the table.
                Assert.DoesNotContain(0, ids);
                Assert.Equal(ids.Count, ids.Distinct().Count());
                // Single throws if the title matches no row or several rows, so each insert must
                // appear exactly once.
                Assert.Equal("one", db.Documents.Single(d => d.Title == this.title).Content);
                Assert.Equal("two", db.Documents.Single(d => d.Title == this.title + "!").Content);
            }
        }

        [StoreFact]
        public void EditedDocumentIsSaved() {
            var document = Document.CreateDocument(0, this.title, "old");
            using (var db = new documentsEntities()) {
                db.AddToDocuments(document);
                db.SaveChanges();
                // The context still tracks the entity after the first save, so the second save
                // writes these changes to the same row.
                document.Title = this.title + "!";
                document.Content = "new";
                db.SaveChanges();
            }
            using (var db = new documentsEntities()) {
                // A fresh context reads the row back from the store, not the first context's
                // tracked copy.
                var saved = db.Documents.Single(d => d.DocumentID == document.DocumentID);
                Assert.Equal(this.title + "!", saved.Title);
                Assert.Equal("new", saved.Content);
            }
        }

        [StoreFact]
        public void ConnectionStringAndEntityConnectionOpenTheSameStore() {
            // The same configured string opens one context directly and the other through an
            // EntityConnection.
            var connectionString = ConfigurationManager.ConnectionStrings["documentsEntities"].ConnectionString;
            using (var db = new documentsEntities(connectionString)) {
                db.AddToDocuments(Document.CreateDocument(0, this.title, "content"));
                db.SaveChanges();
            }
            using (var db = new documentsEntities(new EntityConnection(connectionString))) {
                Assert.Equal("content", db.Documents.Single(d => d.Title == this.title).Content);
            }
        }
    }
}
