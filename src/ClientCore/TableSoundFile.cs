/*
 * One row of the sound table: an ID, a note, and the sound name that GSoundManager plays or looks
 * up.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using ClientCore.I18N;


namespace ClientCore
{
	public class TableSoundFile : TableInterface
	{
		public int 		m_ID;
		public string 	m_Note;
		public string	m_SoundName;
	
		public TableSoundFile()
		{
		}
		
		/// <summary>
		/// Fields are read in a fixed order: index, then note, then sound name.
		/// </summary>
		public override void MapData(ISerializer s)
		{
            m_ID = MapIndex(s);
			s.Parse(ref m_Note);

            s.Parse(ref m_SoundName);

		}
		
		
	}
}
