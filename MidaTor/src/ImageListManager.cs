/*
 * Keeps one shared image list for toolbars and hands out image indexes, loading each named icon
 * resource once and caching its index.
 */
using System;
using System.Collections;
using System.Drawing;
using Resources=MidaTor.Resources;
using System.Windows.Forms;

namespace MidaTor
{
	public class ImageListManager : IDisposable
	{
		private static ImageListManager _ImageListManager=new ImageListManager();

		public static ImageListManager GetInstance()
		{
			return _ImageListManager;
		}
		System.Windows.Forms.ImageList _BarImageList=null;
		public System.Windows.Forms.ImageList BarImageList
		{
			get{return _BarImageList;}
		}

		/// <summary>
		/// Maps resource name to image index, so repeated names reuse the first-added image.
		/// </summary>
		Hashtable htResource=new Hashtable();

		private ImageListManager()
		{
			_BarImageList=new ImageList();
		}

		public int GetImageIndex(string ResourceName)
		{
			// A null name gets index 0, the first image in the list.
			if(ResourceName==null)return 0;
			if(htResource.ContainsKey(ResourceName))return (int)htResource[ResourceName];
			
			Icon ico=Resources.MyResourceManager.GetInstance().GetIconResource(ResourceName);
			// A missing icon becomes a blank 32x32 bitmap, and its index is still cached.
			Bitmap bm=(ico!=null)?ico.ToBitmap():new Bitmap(32,32);
			int index=_BarImageList.Images.Add(bm,SystemColors.Control);
			htResource.Add(ResourceName,index);

			return index;
		}

		public int AddImage(Image image)
		{
			return _BarImageList.Images.Add(image,Color.Transparent);
		}

		#region IDisposable Members

		public void Dispose()
		{
			// Clearing both leaves the instance usable but empty, so indexes handed out earlier no
			// longer refer to images.
			htResource.Clear();
			_BarImageList.Images.Clear();
		}

		#endregion
	}
}
