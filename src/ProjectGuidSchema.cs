/*
 * Keeps one GUID per caller-given name in the document through Revit extensible storage. A
 * DataStorage element with that name carries an entity of a fixed schema that has a single Guid
 * field. Get finds that element or, when asked, creates it with a new random GUID inside its own
 * transaction.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using System;
using System.Linq;

namespace Braberex
{
  public static class ProjectGuidSchema
  {
    public static readonly Guid SchemaId = new Guid( "{14227E67-37AD-4872-9EB0-910B1A3E7068}" );

    public static Schema GetSchema( bool create = true )
    {
      var schema = Schema.Lookup(SchemaId);
      if (schema == null && create)
      {
        var builder = new SchemaBuilder( SchemaId );
        builder.SetSchemaName( "UniqueProjectSchema" );
        builder.AddSimpleField( "GUID", typeof( Guid ) );
        schema = builder.Finish();
      }
      return schema;
    }

    public static bool Get( Document doc, string name, out Guid guid, bool create = true )
    {
      guid = Guid.Empty;

      var filter = new ExtensibleStorageFilter( SchemaId );
      var col = new FilteredElementCollector( doc ).OfClass( typeof( DataStorage ) ).WherePasses( filter );
      // Only storages carrying this schema pass the filter, and the first one whose name equals
      // name is used.
      var storage = col.Where( e => name.Equals( e.Name ) ).FirstOrDefault() as DataStorage;

      if( storage == null )
      {
        if( create )
        {
          using( var t = new Transaction( doc, "UniqueProjectSchema::Get" ) )
          {
            // If the transaction does not start, nothing is created, and false is returned with
            // guid left as Guid.Empty.
            if( t.Start() == TransactionStatus.Started )
            {
              storage = DataStorage.Create( doc );
              storage.Name = name;
              var entity = new Entity( GetSchema() );
              // The assignment also sets the out parameter, so the caller receives the GUID just
              // stored.
              entity.Set<Guid>( "GUID", guid = Guid.NewGuid() );
              storage.SetEntity( entity );
              t.Commit();
              return true;
            }
          }
        }
      }
      else
      {
        // Looks the schema up without creating it, since a storage found here has already passed
        // the schema filter.
        var entity = storage.GetEntity( GetSchema(false) );
        if( entity.IsValid() )
        {
          guid = entity.Get<Guid>( "GUID" );
          return true;
        }
      }
      return false;
    }
  }
}
