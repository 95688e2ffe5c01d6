/*
 * Holds state for an address book demo: row height, column width, a cap of 50 contacts to draw,
 * the contacts with their pictures, and a scroll view.
 */
using UnityEngine;
using VoxelBusters.Utility;

namespace VoxelBusters.NativePlugins.Demo
{
    public class AddressBookDemo : NPDisabledFeatureDemo
    {
        private         float                   m_eachRowHeight     = 150f;
        private         float                   m_eachColumnWidth   = 0;

        private         int                     m_maxContactsToRender   = 50;

        private         AddressBookContact[]    m_contactsInfo          = null;
        private         Texture[]               m_contactPictures       = null;

        private         GUIScrollView           m_contactsScrollView    = null;
    }
}
