using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
	/// <summary>
	/// Next file result
	/// </summary>
	internal sealed class SDCardNextFileParamValue : ParamValueBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="result">Result</param>
		public SDCardNextFileParamValue(byte[] result)
			: base(result)
		{
			Initialize();
		}

		/// <summary>
		/// Constructor
		/// </summary>
        /// <param name="existsMore">Another File exist</param>
		public SDCardNextFileParamValue(bool existsMore)
            : base(new byte[0])
		{
            ExistsMore = existsMore;
		    IsValid = true;
		}

		private SDCardNextFileParamValue(SDCardNextFileParamValue orig) : base(orig)
		{
			ExistsMore = orig.ExistsMore;
			FileName = orig.FileName;
			FileSize = orig.FileSize;
			FileTime = orig.FileTime;
			FileId = orig.FileId;
		}

		/// <summary>
		/// Parse result to known properties
		/// </summary>
		private void Initialize()
		{
			try
			{
				if (Result == null || Result.Length <= 0)
				{
					IsValid = false;
					Logger.Error("SDCardNextFileParamValue.Initialize Unknown Value.");
					return;
				}

				ExistsMore = true;

                var strResult = System.Text.Encoding.ASCII.GetString(Result);
			    var trimmedString = strResult.TrimEnd('\0');
                if (trimmedString.IndexOf(':') >= 0)
			    {
			        var parts = trimmedString.Split(':');
			        FileName = parts[0];
			        FileSize = long.Parse(parts[1]);

                    var strTime = FileName.Split(' ')[2];
                    var fileTimeString = strTime + " " + FileName.Split(' ')[3];
                    fileTimeString = fileTimeString.Split('.')[0];

                    FileTime = DateTime.ParseExact(fileTimeString, "yyyy-MM-dd HH-mm-ss", null);

                    FileId = FileName.Split(' ')[1];
                    IsValid = true;
			    }
			    else
			    {
			        IsValid = false;
			    }

			}
			catch (Exception e)
			{
                IsValid = false;
				Logger.Error("SDCardNextFileParamValue Error. Message: ", e.Message);
			}
		}

		/// <summary>
		/// Another File exist
		/// </summary>
		public bool ExistsMore { get; private set; }

		/// <summary>
		/// File name
		/// </summary>
		public string FileName { get; private set; }

		/// <summary>
		/// FileSize
		/// </summary>
		public long FileSize { get; private set; }

		/// <summary>
		/// FileTime
		/// </summary>
		public DateTime FileTime { get; private set; }

		/// <summary>
		/// FileId
		/// </summary>
		public string FileId { get; private set; }

		/// <summary>
		/// Creates a new Object that is a copy of the current instance.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public override object Clone()
		{
			return new SDCardNextFileParamValue(this);
		}
	}
}
