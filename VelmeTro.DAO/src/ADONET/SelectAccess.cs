/****************************************************
 * SelectAccess (Default Data Access)
 *   :Select 데이터 엑세스.
 * 
 * 
 ****************************************************/

namespace VelmeTro.DAO.ADONET
{
	/// <summary>
	/// Select 작업만을 수행하는 데이터 액세스 개체
	/// </summary>    
	public class SelectAccess:BaseAccess
	{		

		#region singleton
		/// <summary>
		/// 생성자
		/// </summary>
		public SelectAccess()
		{ 
		}
		private static SelectAccess _default = null;
		private int _itemCount = 0;
		/// <summary>
		/// Item 갯수
		/// </summary>
		public int ItemCount
		{
			get { return _itemCount; }
		}
		public void Increase()
		{
			// Unchecked by default, so the count wraps to a negative value after int.MaxValue.
			_itemCount++;
		}
		/// <summary>
		/// Default 개체
		/// </summary>
		public static SelectAccess Default
		{
			get
			{
				// Created on first read and returned on every later read; the public constructor
				// still allows separate instances, each with its own count.
				if (_default == null) { _default = new SelectAccess(); }
				return _default;
			}
		}
        #endregion        
    }
}
