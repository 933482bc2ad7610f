// Stand-in of the Unity engine (WWW: a real HTTP POST made with HttpClient on a worker thread). isDone
// turns true no earlier than the frame after the one it was made in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		private static readonly HttpClient __client = new HttpClient();

		private readonly int _frame;
		private volatile bool _finished;
		private string _error;
		private byte[] _bytes = new byte[0];

		public WWW( string url, byte[] postData, Dictionary<string, string> headers )
		{
			_frame = Time.frameCount;
			Task.Run( () => Send( url, postData, headers ) );
		}

		private void Send( string url, byte[] body, Dictionary<string, string> headers )
		{
			try
			{
				using( HttpRequestMessage req = new HttpRequestMessage( HttpMethod.Post, url ) )
				{
					// Unity's WWW sends a GET when postData is null. Here ByteArrayContent throws
					// on null, so the request ends with that exception's message in error.
					req.Content = new ByteArrayContent( body );
					foreach( KeyValuePair<string, string> kv in headers )
					{
						if( !req.Headers.TryAddWithoutValidation( kv.Key, kv.Value ) )
						{
							req.Content.Headers.TryAddWithoutValidation( kv.Key, kv.Value );
						}
					}
					using( HttpResponseMessage res = __client.Send( req ) )
					using( MemoryStream ms = new MemoryStream() )
					{
						res.Content.ReadAsStream().CopyTo( ms );
						_bytes = ms.ToArray();
						if( (int)res.StatusCode >= 400 ) _error = (int)res.StatusCode + " " + res.ReasonPhrase;
					}
				}
			}
			catch( Exception e )
			{
				_error = e.GetBaseException().Message;
			}
			_finished = true;
		}

		public bool isDone { get { return _finished && Time.frameCount > _frame; } }
		public string error { get { return _error; } }
		public byte[] bytes { get { return _bytes; } }
		public string text { get { return Encoding.UTF8.GetString( _bytes ); } }
	}
}
