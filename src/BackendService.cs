/*
 * Sends plain-text HTTP requests to a backend chosen by two static flags and returns the response
 * body as a string. The Post and Get overloads all go through Request. Those taking a tries count
 * repeat on WebException and rethrow after the last attempt. DoHealthCheck makes one GET to
 * /health and reports only whether it completed without an exception.
 */
using UnityEngine;
using System;
using System.IO;
using System.Net;

public class BackendService
{
	#region Enum

	public enum ErrorType
	{
		OK = 0,
		Unknown = 1, 
		ServerError = 2,
		UserExists = 3
	}

	#endregion	
	public static bool useLocalServer = false;	

	public const int Default_Timeout = 3000;

	public static bool userLANServer;

	#region Public Static Methods

	public static string GetBaseDomain()
	{
		if (useLocalServer)
		{
			// userLANServer is consulted only when useLocalServer is on.
			if (!userLANServer)
				return "http://localhost:8888";
			else
				return "http://192.168.3.144:8888";
		}
		else			
		{
			return "http://game-backend.example";
		}
	}

	public static string Post(string content, string urlPostFix)
	{
		return Request(content, urlPostFix, "POST");
	}

	public static string Get(string urlPostFix)
	{
		return Request(null, urlPostFix, "GET");
	}

	/// <summary>
	/// Retries only on WebException; other exceptions escape at once. With tries = 3, two failures
	/// are swallowed and the third is rethrown. A tries value of zero or less sends nothing and
	/// returns null.
	/// </summary>
	public static string Post(string content, string urlPostFix, int tries)
	{
		int currentTry = 0;

		while (currentTry < tries)	
		{
			try 
			{
				return Request(content, urlPostFix, "POST");
			}
			catch (WebException e)
			{
				currentTry++;

				if (currentTry == tries)
					throw e;
			}
		}

		return null;
	}

	public static string Get(string urlPostFix, int tries)
	{
		int currentTry = 0;
		while (currentTry < tries)
		{
			try 
			{
				return Request(null, urlPostFix, "GET");
			}
			catch (WebException e)
			{
				currentTry++;

				if (currentTry == tries)					
					throw e;
			}
		}

		return null;
	}

	#endregion

	#region Internals

	/// <summary>
	/// Contains the real logic of performing a web request (GET, POST, DELETE, etc)
	/// </summary>
	private static string Request(string content, string urlPostFix, string method)
	{
		HttpWebRequest request = (HttpWebRequest)WebRequest.Create(GetBaseDomain() + urlPostFix);
		// Timeout is in milliseconds, so each attempt waits at most three seconds.
		request.Timeout = Default_Timeout;
		request.ContentType = "text/plain";
		request.Accept = "text/plain";
		request.Method = method;

		// GET calls pass null content, so only requests with a body open the request stream.
		if (content != null)
		{
			using (StreamWriter writer = new StreamWriter(request.GetRequestStream()))
			{
				writer.Write(content);
				writer.Flush();
				writer.Close();
			}
		}

		// A non-success HTTP status makes GetResponse throw WebException, which the retrying
		// overloads count as a failed try.
		HttpWebResponse response = (HttpWebResponse)request.GetResponse();

		using (StreamReader reader = new StreamReader(response.GetResponseStream()))
		{
			return reader.ReadToEnd();
		}
	}

	#endregion

	#region Public Methods

	public static bool DoHealthCheck()
	{
		try 
		{
			BackendService.Get("/health");
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}
	#endregion
}
