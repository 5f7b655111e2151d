/*
 * Registers the SQLite provider, runs the schema script, saves one Document per pair of arguments,
 * then prints every document ordered by id.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using DbExample.Web.Models;

DbProviderFactories.RegisterFactory("System.Data.SQLite", SQLiteFactory.Instance);
using (var db = new documentsEntities()) {
    db.ExecuteStoreCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Models.DocumentsModel.sql")));
    // Pairs arguments as title then content, so an odd last argument is ignored.
    for (int i = 0; i + 1 < args.Length; i += 2) {
        db.AddToDocuments(Document.CreateDocument(0, args[i], args[i + 1]));
    }
    db.SaveChanges();
    foreach (var document in db.Documents.OrderBy(d => d.DocumentID)) {
        Console.WriteLine(document.DocumentID + " " + document.Title + ": " + document.Content);
    }
}
