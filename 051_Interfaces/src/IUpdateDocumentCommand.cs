/*
 * A command that updates a document, which it receives as an untyped object.
 */
namespace Jalvirio.Diagramer.Interfaces
{
    public interface IUpdateDocumentCommand
    {
        void UpdateDocument(object document);
    }
}
