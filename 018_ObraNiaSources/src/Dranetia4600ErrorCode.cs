/*
 * Defines the numeric status, user type and error codes reported by the DX4600 login, and
 * AuthDecode turns a status and login result into a localized message from the resources.
 */
using System;

namespace ObraNia.Sources
{
	/// <summary>
	/// Summary description for Dranetia4600ErrorCode.
	/// </summary>
	internal static class Dranetia4600ErrorCode
	{
		public enum NetStatus
		{
			NET_CONNECTED	  =	0,
			NET_CONNECT_FAIL	=	1,
			NET_LOGIN_SUCCESS =	2,
			NET_LOGIN_FAIL    =	3
		}


		/// <summary>
		/// GUEST is 5; no member has the value 4.
		/// </summary>
		public enum UserType
		{			
			LOGOUT 			    =   0,
			ADMINISTRATOR		=	1,	 
			POWER_USER			=	2,	 
			NORMAL_USER			=	3,	 
			GUEST				=	5	 
		};

		public enum UserError
		{
			DVR_USER_ID_ERROR			=	1,
			DVR_USER_PW_ERROR			=	2,
			DVR_USER_USED_ERROR			=	3,
			DVR_USER_ADMIN_ERROR		=	4,
			DVR_RSEARCH_OK				=	5,	/* 문제없이 DVR 보내줌 */
			DVR_RSEARCH_ERROR			=	6,	/* DVR 의 Idx 테이블 이상 */
			DVR_EVENT_ERROR				=	7,
			DVR_LOG_ERROR				=	8,
			DVR_RSEARCHINDEX_ERROR    	=	9,	/* 이상한 시간 요청 */
			DVR_BOOKMARK_ERROR        	=	10, /* 요청한 북마크 없음 */
			DVR_PTZ_ERROR				=	11,	
			DVR_USER_POWER_ERROR		=	24,
			DVR_USER_MAX_ERROR			=	25,
			DVR_UNREACHABLE				=	26,
		};

		/// <summary>
		/// Only NET_CONNECTED reads the login result as a user type and formats DX46_ConnectSuccess
		/// with that type's name; every other status, NET_LOGIN_SUCCESS included, reads it as a
		/// UserError. For example, status NET_CONNECT_FAIL with result 2 yields DX46_UserError_2.
		/// Codes with no case, such as user type 4 or errors 5 to 11, return the empty string.
		/// </summary>
		public static String AuthDecode( NetStatus status, Int32 loginResult )
		{
			String result = string.Empty;

			if( status == NetStatus.NET_CONNECTED )
			{
				UserType userError = (UserType)loginResult;
				switch(userError)
				{
					case UserType.LOGOUT:									
						result = string.Format ( Properties.Resources.DX46_ConnectSuccess, Properties.Resources.DX46_UserType_0 );
						break;
					case UserType.ADMINISTRATOR:						
						result = string.Format ( Properties.Resources.DX46_ConnectSuccess, Properties.Resources.DX46_UserType_1 );
						break;
					case UserType.POWER_USER:						
						result = string.Format( Properties.Resources.DX46_ConnectSuccess, Properties.Resources.DX46_UserType_2);
						break;
					case UserType.NORMAL_USER:						
						result = string.Format ( Properties.Resources.DX46_ConnectSuccess, Properties.Resources.DX46_UserType_3 );
						break;
					case UserType.GUEST:
						result = string.Format( Properties.Resources.DX46_ConnectSuccess, Properties.Resources.DX46_UserType_5);
						break;
				}
			}
			else
			{
				// The same integer is read under a different enum here, so 2 means a password
				// error rather than a power user.
				UserError connError = (UserError)loginResult;
				switch(connError)
				{
					case UserError.DVR_USER_ADMIN_ERROR:						
						result = Properties.Resources.DX46_UserError_4;
						break;						
					case UserError.DVR_USER_ID_ERROR:						
						result = Properties.Resources.DX46_UserError_1;
						break;						
					case UserError.DVR_USER_MAX_ERROR:						
						result = Properties.Resources.DX46_UserError_25;
						break;						
					case UserError.DVR_USER_POWER_ERROR:						
						result = Properties.Resources.DX46_UserError_24;
						break;						
					case UserError.DVR_USER_PW_ERROR:						
						result = Properties.Resources.DX46_UserError_2;
						break;						
					case UserError.DVR_USER_USED_ERROR:						
						result = Properties.Resources.DX46_UserError_3;
						break;
					case UserError.DVR_UNREACHABLE:
						result = Properties.Resources.DX46_UserError_26;
						break;
				}
			}
			return result;
		}
	}
}
