/*
 * Builds ScriptableObject instances from XML text assets by reflection. Load and LoadAll read
 * TextAssets from Resources, parse each one, and hand the document to DocumentToObj. DocumentToObj
 * creates the type named by the root element's val attribute and fills it. LoadClassFromNode walks
 * the object's fields in the order TypeUtility.GetSortedField gives and matches each field to a
 * child element with the same name. GetFieldValue turns that element into a value, recursing into
 * nested classes, structs and UIXmlObject subclasses, and reads every leaf value from a val
 * attribute.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Reflection;

public static class UIXmlLoadUtility
{
    #region Xml Loader
    public static UIXmlObject DocumentToObj( XmlDocument doc, string name )
    {
        //------------------------------------------
        //获取类型
        XmlNode root = doc.DocumentElement;
        // The root's val attribute holds a type name for Type.GetType; if it is absent or names no
        // loadable type, null is returned.
        XmlNode valType = root.Attributes.GetNamedItem( "val" );
        if (valType == null)
        {
            return null;
        }

        Type type = Type.GetType( valType.Value );
        if (type == null)
        {
            return null;
        }

        UIXmlObject obj = UIXmlObject.Create( type );
        // Fields are filled before SetKey runs, so an override sees the loaded data; callers pass
        // the asset name as the key.
        LoadClassFromNode( obj, root );

        obj.SetKey( name );
        return obj;
    }

    static void LoadClassFromNode( object parentObj, XmlNode parentNode )
    {
        if (parentObj == null)
        {
            return;
        }

        Type type = parentObj.GetType( );
        FieldInfo[] fieldInfos = TypeUtility.GetSortedField( type );
        for (int i = 0 ; i != fieldInfos.Length ; ++i)
        {
            FieldInfo fieldInfo = fieldInfos[i];
            Type fieldType = fieldInfo.FieldType;

            // The indexer gives the first child element named after the field; a field with no
            // such element keeps its current value.
            XmlNode childNode = parentNode[ fieldInfo.Name ];
            if (childNode == null)
            {
                continue;
            }

            if (fieldType.IsArray == true)
            {
                //array
                int count = childNode.ChildNodes.Count;
                Type elemType = fieldType.GetElementType( );
                Array objArray = Array.CreateInstance( elemType, count );
                for (int j = 0 ; j != count ; ++j)
                {
                    XmlNode nodeChild = childNode.ChildNodes[j];
                    object objChild = GetFieldValue( elemType, nodeChild, null );
                    objArray.SetValue( objChild, j );
                }

                fieldInfo.SetValue( parentObj, objArray );
            }
            else
            {
                // The current value is passed in so nested class objects are filled in place and a
                // failed parse can fall back to it.
                object obj = fieldInfo.GetValue( parentObj );
                obj = GetFieldValue( fieldType, childNode, obj );
                fieldInfo.SetValue( parentObj, obj );
            }
        }
    }

    static object GetFieldValue( Type type, XmlNode node, object obj )
    {
        try
        {
            object curVal = obj;
            if (type == typeof( string ))
            {
                curVal = GetAttrFromNode( node );
            }
            else if (type == typeof( int ))
            {
                curVal = int.Parse( GetAttrFromNode( node ) );
            }
            else if (type == typeof( float ))
            {
                // Invariant culture makes "1.5" read as 1.5 whatever the device locale.
                curVal = float.Parse( GetAttrFromNode( node ), System.Globalization.CultureInfo.InvariantCulture );
            }
            else if (type == typeof( bool ))
            {
                curVal = bool.Parse( GetAttrFromNode( node ) );
            }
            else if (type == typeof( Vector2i ))
            {
                string valString = GetAttrFromNode( node );
                // Commas and spaces both split and empty pieces are dropped, so "3, 4" gives "3"
                // and "4", which becomes Vector2i(3, 4); extra pieces are ignored.
                string[] valArray = valString.Split( new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries );
                int numX = int.Parse( valArray[0] );
                int numY = int.Parse( valArray[1] );

                curVal = new Vector2i( numX, numY );
            }
            else
            {
                if (type.IsEnum == true)
                {
                    curVal = Enum.Parse( type, GetAttrFromNode(node) );
                }
                else if (type.IsSubclassOf( typeof( UIXmlObject ) ) == true)
                {
                    // A UIXmlObject field is always created anew from the type named in the node's
                    // val attribute, so the XML can choose a derived type.
                    Type subType = Type.GetType( GetAttrFromNode(node) );
                    curVal = UIXmlObject.Create( subType );

                    LoadClassFromNode( curVal, node );
                }
                else if (type.IsClass == true)
                {
                    // An existing instance is reused, so values set by its constructor survive for
                    // fields the XML omits.
                    if (curVal == null)
                    {
                        curVal = Activator.CreateInstance( type );
                    }

                    LoadClassFromNode( curVal, node );
                }
                else
                {
                    // Value types arrive boxed; their fields are set on the box, which is returned
                    // for the caller to store.
                    LoadClassFromNode( curVal, node );
                }
            }

            return curVal;
        }
        catch
        {
            // Any exception, such as a bad number, an unknown enum name or a missing val read as
            // an empty string, returns the original value unchanged.
            return obj;
        }
    }

    static string GetAttrFromNode( XmlNode node )
    {
        XmlNode valNode = node.Attributes.GetNamedItem( "val" );
        if (valNode == null)
        {
            return string.Empty;
        }

        return valNode.Value;    
    }
    #endregion
}

/// <summary>
/// Base for XML-loaded assets, created as ScriptableObjects flagged DontSave.
/// </summary>
public abstract class UIXmlObject : ScriptableObject
{
    protected UIXmlObject()
    {
        
    }

    public virtual void SetKey( string key )
    {
    }

    public static UIXmlObject Create( Type type )
    {
        if (type==null)
        {
            return null;
        }

        UIXmlObject obj = CreateInstance( type ) as UIXmlObject;
        // DontSave keeps the runtime instance out of saved scenes and assets and stops Unity from
        // unloading it as unused.
        obj.hideFlags = HideFlags.DontSave;
        return obj;
    }

    public static T Create<T>( ) where T : UIXmlObject
    {
        T obj = ScriptableObject.CreateInstance<T>( );
        obj.hideFlags = HideFlags.DontSave;
        return obj;
    }

    public static T Load<T>( string path ) where T : UIXmlObject
    {
        //load
        TextAsset textAsset = Resources.Load<TextAsset>( path );

        XmlDocument doc = new XmlDocument( );
        // A null resolver stops the parser from fetching external DTDs or entities.
        doc.XmlResolver = null;
        doc.LoadXml( textAsset.text );

        UIXmlObject obj = UIXmlLoadUtility.DocumentToObj( doc, textAsset.name);

        // The cast yields null when the root names a type that is not T.
        T retObj = obj as T;
        return retObj;
    }

    public static T[] LoadAll<T>( string path ) where T : UIXmlObject
    {
        //load
        TextAsset[] textAssetArray = Resources.LoadAll<TextAsset>( path );

        List<T> retList = new List<T>( );

        for (int i = 0 ; i != textAssetArray.Length ; i++)
        {
            TextAsset textAsset = textAssetArray[ i ];

            XmlDocument doc = new XmlDocument( );
            doc.XmlResolver = null;
            doc.LoadXml( textAsset.text );

            UIXmlObject obj = UIXmlLoadUtility.DocumentToObj( doc, textAsset.name );

            T retObj = obj as T;
            // Assets whose root type is not T, or that fail to build, are skipped instead of being
            // added as nulls.
            if (retObj != null)
            {
                retList.Add( retObj );
            }
        }
        return retList.ToArray( ) ;
    }
}
