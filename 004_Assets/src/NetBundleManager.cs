/*
 * Synchronizes the locally recorded asset bundle list with the server's list for this platform and
 * downloads what changed. SynchAssetList stores the caller's handlers, requests the list from
 * NetManager and starts a coroutine that waits for _isComplete. The reply passes through
 * SynchAssets and CheckAndLoadFiles, which compare old and new entries by name and Md5. LoadFile
 * then fetches pending bundles one at a time, and each success re-enters LoadFile until the queue
 * is empty. On success _isComplete lets the coroutine clear state; on error, ErrorLoad calls the
 * handler and Clear stops the coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JaltaBex.Shared.Dto.Entity;
using JaltaBex.Shared.Dto.Request;
using JaltaBex.Shared.Dto.Response;
using Newtonsoft.Json;
using MiniJSON;
using System.Linq;
using DG.Tweening;
using AssetBundles;

public class NetBundleManager
{
	private NetManager _netManager;
	private LocalAssetBundleManager _localManager;
	private System.Action _successHandler;
	private System.Action _errorHandler;
	private System.Action<float, string> _progressHandler;
	private long _totalFilesSize;
	/// <summary>
	/// Size total of files finished in this pass; UpdateLoad adds the in-flight _currentFileSize,
	/// scaled by its progress.
	/// </summary>
	private float _currentFilesSize;
	private float _currentFileSize;
	/// <summary>
	/// Polled by SynchAssetListCompleteEnumerator; only CompleteLoad sets it true.
	/// </summary>
	private bool _isComplete;
	private Coroutine _synchAssetListCoroutine;
	private AssetListResponse _assetListResponse;
	private Asset[] _strimingAssets;
	/// <summary>
	/// Selects zip storage over asset storage; SynchAssets resets it to false.
	/// </summary>
	private bool _isLoadByPart;
	private List<Asset> _newAssetList;
	/// <summary>
	/// Queue of assets still to fetch; LoadFile always takes index 0 and the success handlers
	/// remove it.
	/// </summary>
	private List<Asset> _addFiles;
	/// <summary>
	/// Unchanged local assets plus those fetched so far; this is what UpdateFileList persists.
	/// </summary>
	private List<Asset> _loadedFiles;

	public NetBundleManager(NetManager netManager, LocalAssetBundleManager localManager)
	{
		_netManager = netManager;
		_localManager = localManager;
	}

	/// <summary>
	/// Any unrecognized name, null included, falls through to Windows.
	/// </summary>
	private Platform GetPlatform(string platform)
	{
		switch (platform)
		{
			case "Android" : 
				return Platform.Android;
			case "iOS" : 
				return Platform.Ios;
			case "Windows" : 
				return Platform.Windows;
			default :
				return Platform.Windows;
		}
	}

	/// <summary>
	/// Ends only after CompleteLoad; on error, Clear stops it before it can reset the flag.
	/// </summary>
	private IEnumerator SynchAssetListCompleteEnumerator()
	{
		yield return new WaitWhile(delegate() {
			return _isComplete == false;
		});

		_isComplete = false;
		Clear();
	}

	public Coroutine SynchAssetList(System.Action successHandler, System.Action errorHandler, System.Action<float, string> progressHandler = null)
	{
		_successHandler = successHandler;
		_errorHandler = errorHandler;
		_progressHandler = progressHandler;
		_isComplete = false;

		Platform platform = GetPlatform(Utility.GetPlatformName());
		_netManager.GetAssetList(platform, GetAssetListSuccessHandler, GetAssetListErrorHandler);
		
		return _synchAssetListCoroutine = Coroutiner.StartCoroutine(SynchAssetListCompleteEnumerator());
	}

	private void GetAssetListErrorHandler(NetManager.GetAssetListNetResponse response)
	{
		Debug.LogError("GetAssetListErrorHandler");
		ErrorLoad();
	}

	private void GetAssetListSuccessHandler(NetManager.GetAssetListNetResponse response)
	{
		_assetListResponse = response.ResponseData;
		SynchAssets();
		return;
	}

	/// <summary>
	/// Returns the input followed by one manifest entry per asset, so n assets yield 2n entries.
	/// </summary>
	private Asset[] AddManifestFiles(Asset[] assets)
	{
		List<Asset> tempAssetsList = assets.ToList();
		foreach (Asset asset in assets)
		{
			Asset newAsset = new Asset
			{
				Name = asset.Name + ".manifest",
				Url = asset.ManifestUrl,
				Size = asset.ManifestSize,
				Md5 = asset.ManifestMd5,
				UploadTime = asset.UploadTime
			};
			tempAssetsList.Add(newAsset);
		}
		return tempAssetsList.ToArray();
	}

	private void SynchAssets()
	{
		_newAssetList = _assetListResponse.Assets.ToList();
		_isLoadByPart = false;

		_localManager.RemoveZipList();
		_localManager.RemoveZipDirectory();
		// A missing local list counts as empty, so every server asset is queued.
		List<Asset> oldAssets = _localManager.GetAssetList() ?? new List<Asset>();
		CheckAndLoadFiles(oldAssets, _newAssetList);
	}

	private void ClearAllAssets()
	{
		_localManager.RemoveAssetList();
		_localManager.RemoveAssetDirectory();
		_localManager.RemoveZipList();
		_localManager.RemoveZipDirectory();
	}

	private void CheckAndLoadFiles(List<Asset> oldFileList, List<Asset> newFileList)
	{
		// Names on both lists are normalized from backtick to slash before matching by name; old
		// Urls map %60 back to a backtick.
		foreach (Asset oldFile in oldFileList)
		{
			oldFile.Name = oldFile.Name.Replace("`", "/");
		}
		foreach (Asset oldFile in oldFileList)
		{
			oldFile.Url = oldFile.Url.Replace("%60", "`");
		}
		foreach (Asset newFile in newFileList)
		{
			newFile.Name = newFile.Name.Replace("`", "/");
		}
		
		_addFiles = new List<Asset>();
		// A copy of the old list; entries gone from the server or with a changed Md5 are removed
		// below, leaving the reusable ones.
		_loadedFiles = oldFileList.ToList();
		
		List<Asset> deleteFiles = new List<Asset>();
		
		foreach (Asset oldFile in oldFileList)
		{
			if (newFileList.FirstOrDefault(x => x.Name == oldFile.Name) == null)
			{
				deleteFiles.Add(oldFile);
				_loadedFiles.Remove(oldFile);
			}
		}
		
		_currentFilesSize = 0;
		_totalFilesSize = 0;
		
		// Example: old a(Md5 1), b(2) and new b(3), c(4) queue b and c, delete a and old b, and
		// add the sizes of b and c to the total.
		foreach (Asset newFile in newFileList)
		{
			Asset oldFile = oldFileList.FirstOrDefault(x => x.Name == newFile.Name);
			if (oldFile != null)
			{
				if (oldFile.Md5 != newFile.Md5)
				{
					_addFiles.Add(newFile);
					deleteFiles.Add(oldFile);
					_loadedFiles.Remove(oldFile);
					_totalFilesSize += newFile.Size;
				}
			}
			else
			{
				_addFiles.Add(newFile);
				_totalFilesSize += newFile.Size;
			}
		}
		
		// The full set handed to AssetBundleManager is the queued plus the reusable assets, with
		// each entry whose name and Md5 match a streaming asset swapped for that streaming entry.
		var pull = _addFiles.ToList();
		pull.AddRange(_loadedFiles);
		var streamAssets = _localManager.GetStreamingAssetList();
		
		foreach (var addFile in _addFiles)
		{
			addFile.Name = addFile.Name.Replace("`", "/");
			var streamAsset = streamAssets.FirstOrDefault(x => x.Name == addFile.Name);
			if (streamAsset != null && streamAsset.Md5 == addFile.Md5)
			{
				pull.Remove(addFile);
				pull.Add(streamAsset);
			}
		}
		
		foreach (var loadedFile in _loadedFiles)
		{
			loadedFile.Name = loadedFile.Name.Replace("`", "/");
			var streamAsset = streamAssets.FirstOrDefault(x => x.Name == loadedFile.Name);
			if (streamAsset != null && streamAsset.Md5 == loadedFile.Md5)
			{
				pull.Remove(loadedFile);
				pull.Add(streamAsset);
			}
		}
		
		foreach (Asset deleteFile in deleteFiles)
		{
			if (_isLoadByPart)
			{
				_localManager.RemoveZipFile(deleteFile.Name);
			}
		}

		AssetBundleManager.SetBundleUrls(pull);
		UpdateFileList();
		LoadFile();
		return;
	}

	private void UpdateFileList()
	{
		if (_isLoadByPart)
		{
			_localManager.SetZipList(_loadedFiles);
		}
		else
		{
			_localManager.SetAssetList(_loadedFiles);
		}
	}

	private void LoadFile()
	{
		if (_addFiles.Count > 0)
		{
			// The callback counts the load as good only when the bundle can be retrieved and no
			// error text comes back.
			Asset file = _addFiles[0];
			_currentFileSize = file.Size;
			
			AssetBundles.AssetBundleManager.LoadBundleAsync(file.Name, () =>
			{
				string error;
				if(AssetBundles.AssetBundleManager.GetLoadedAssetBundle(file.Name, out error) != null && string.IsNullOrEmpty(error))
				{
					OnDownloadBundleSuccess();
				}
				else
				{
					OnDownloadBundleError();
				}
			});
		}
		else
		{
			// Finished zips are unpacked; if any fails, those zips and the whole asset list and
			// directory are removed and the error handler runs.
			if (_isLoadByPart)
			{
				List<Asset> unzipErrorFiles = new List<Asset>();
				bool isUnzipSuccess = true;
				foreach (Asset file in _loadedFiles)
				{
					isUnzipSuccess = _localManager.UnzipZipFile(file.Name);
					if (!isUnzipSuccess)
					{
						unzipErrorFiles.Add(file);
					}
				}
				if (unzipErrorFiles.Count > 0)
				{
					foreach (Asset file in unzipErrorFiles)
					{
						_localManager.RemoveZipFile(file.Name);
						_loadedFiles.Remove(file);
						_localManager.SetZipList(_loadedFiles);
					}

					_localManager.RemoveAssetDirectory();
					_localManager.RemoveAssetList();

					ErrorLoad();
					return;
				}
				
				if (_loadedFiles.Count > 0)
				{
					if (!PlayerPrefs.HasKey("LastDownloadedZipArchiveMd5"))
					{
						GlobalsController.Instance.AnalyticService.SendEvent("FirstTimeEvents:DownloadsComplete");
					}
					
					// The analytics event fires only when no Md5 was stored before.
					PlayerPrefs.SetString("LastDownloadedZipArchiveMd5", _loadedFiles.First().Md5);
				}
				_localManager.SetAssetList(_newAssetList);
				_localManager.RemoveZipList();
				_localManager.RemoveZipDirectory();
				// The new list is stored, then SynchAssets runs again with _isLoadByPart reset, so
				// the second pass compares against the unpacked assets.
				SynchAssets();
			}
			else
			{
				CompleteLoad();
			}
		}
	}
	private void OnDownloadBundleSuccess()
	{
		double totalFilesSizeMB = (float)_totalFilesSize / 1024 / 1024;
		// Progress 1 is reported before the size joins _currentFilesSize so the file counts once:
		// 4MB done, a 2MB file and a 10MB total give 0.6.
		UpdateLoad(1, totalFilesSizeMB.ToString("0.00") + "MB  |  0KB/S");
		_currentFilesSize += _currentFileSize;
		// The list is persisted before the head is dequeued, and LoadFile then starts on the next
		// entry.
		_loadedFiles.Add(_addFiles[0]);
		UpdateFileList();
		_addFiles.RemoveAt(0);
		LoadFile();
	}
	/// <summary>
	/// A failed bundle ends the sync through the error handler.
	/// </summary>
	private void OnDownloadBundleError()
	{
		Debug.Log("Error loading Bundle!!!");
		ErrorLoad();
	}

	/// <summary>
	/// Writes the received bytes for the head entry to zip or asset storage, then does the same
	/// bookkeeping as OnDownloadBundleSuccess.
	/// </summary>
	private void OnDownloadFileSuccess(byte[] data)
	{
		if (_isLoadByPart)
		{
			_localManager.SetZipFile(_addFiles[0].Name, data);
		}
		else
		{
			_localManager.SetAssetFile(_addFiles[0].Name, data);
		}
		double totalFilesSizeMB = (float)_totalFilesSize / 1024 / 1024;
		UpdateLoad(1, totalFilesSizeMB.ToString("0.00") + "MB  |  0KB/S");
		_currentFilesSize += _currentFileSize;
		_loadedFiles.Add(_addFiles[0]);
		UpdateFileList();
		_addFiles.RemoveAt(0);
		LoadFile();
	}

	private void OnDownloadFileProgressChange(float progress, string info)
	{
		// Dividing by 1024 twice gives megabytes, e.g. 5242880 formats as 5.00MB.
		double totalFilesSizeMB = (float)_totalFilesSize / 1024 / 1024;
		UpdateLoad(progress, totalFilesSizeMB.ToString("0.00") + "MB  |  " + info);
	}

	private void ErrorLoad()
	{
		// The handler runs before Clear drops it and stops the waiting coroutine.
		if (_errorHandler != null)
		{
			_errorHandler();
		}
		Clear();
	}

	private void LoadProgressHandler(float progress)
	{
		UpdateLoad(progress);
	}

	private void UpdateLoad(float progress, string info = null)
	{
		if (_progressHandler != null)
		{
			// With nothing to download the total is 0 and the sum is 0, not below it, so 1 is
			// reported instead of dividing by zero.
			float progressNormalized = 1;
			float currentFilesSize = _currentFilesSize + (_currentFileSize * progress);
			if (currentFilesSize < _totalFilesSize)
			{
				progressNormalized = currentFilesSize / _totalFilesSize;
			}
			_progressHandler(progressNormalized, info);
		}
	}

	private void CompleteLoad()
	{
		if (_successHandler != null)
		{
			_successHandler();
		}
		// Set after the handler, so the coroutine clears state on a later check rather than during
		// the handler.
		_isComplete = true;
	}

	private void Clear()
	{
		_successHandler = null;
		_errorHandler = null;
		_progressHandler = null;
		_newAssetList = null;
		_addFiles = null;
		_loadedFiles = null;
		_totalFilesSize = 0;
		_currentFilesSize = 0;
		// _isComplete is not reset here; on the error path the flag stays as it was.
		if (_synchAssetListCoroutine != null)
		{
			Coroutiner.StopCoroutine(_synchAssetListCoroutine);
			_synchAssetListCoroutine = null;
		}
	}

	public void Dispose()
	{
	}
}
