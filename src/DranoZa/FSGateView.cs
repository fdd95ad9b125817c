/*
 * Shows a small arithmetic question as a gate before an action, and reports the outcome through
 * callbacks. Show stores the three callbacks, builds the question list on first use, picks one
 * question at random and activates the container. A digit button press goes to OnNumberClick,
 * which echoes the digit and starts CheckResult; that waits half a second, compares the answer as
 * text, runs the success or failure callback and hides the container. The _checkingResult flag is
 * reset by every Show, so only the first press of each showing is checked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System;

namespace DranoZa
{
	public class FSGateView : MonoBehaviour
	{
		public Text headline;

		public Text task;
		public Text result;
		public GameObject container;

		/// <summary>
		/// Held as text so it compares directly with the button's string, e.g. "4" for "2 + 2 =".
		/// </summary>
		private string _correctResult;
		private int _taskIndex;
		
		private List<Sum> _tasks;

		private bool _checkingResult;

		private Action _onSuccess;
		private Action _onFailure;
		private Action _onCancel;

		public void Show(Action onSuccess)
		{
			Show(onSuccess, () => {}, () => {});
		}
		public void Show(Action onSuccess, Action onFailure, Action onCancel)
		{
			_onSuccess = onSuccess;
			_onFailure = onFailure;
			_onCancel = onCancel;
			_checkingResult = false;

			if (_tasks == null)
			{
				GenerateTasks();
			}

			// Integer Random.Range excludes the upper bound, so the index runs from 0 to Count -
			// 1, here 0 to 4.
			_taskIndex = UnityEngine.Random.Range(0, _tasks.Count);
			Sum sum = _tasks[_taskIndex];
			task.text = sum.task;
			result.text = "";
			_correctResult = sum.result;

			container.SetActive(true);
		}

		private void GenerateTasks()
		{
			_tasks = new List<Sum>();
			
			_tasks.Add(new Sum("1 + 1 =", "2"));
			_tasks.Add(new Sum("1 + 2 =", "3"));
			_tasks.Add(new Sum("2 + 2 =", "4"));
			_tasks.Add(new Sum("3 + 3 =", "6"));
			_tasks.Add(new Sum("4 + 4 =", "8"));
		}

		public void OnCloseClick()
		{
			Singleton.Get<AudioService>().PlayEffect(AudioId.UIButtonClickedStandard);
			if (_onCancel != null)
			{
				_onCancel();
			}

			container.SetActive(false);
		}

		public void OnNumberClick(string number)
		{
			Singleton.Get<AudioService>().PlayEffect(AudioId.UIButtonClickedStandard);
			if (_checkingResult)
			{
				return;
			}
			
			_checkingResult = true;
			result.text = number;

			StartCoroutine(CheckResult(number));
		}

		private IEnumerator CheckResult(string number)
		{
			yield return new WaitForSeconds(0.5f);

			if (_correctResult.Equals(number))
			{
				if (_onSuccess != null)
				{
					_onSuccess();
				}
			}
			else
			{
				if (_onFailure != null)
				{
					_onFailure();
				}
			}

			container.SetActive(false);
		}

		private class Sum
		{
			public string task;
			public string result;
			public Sum(string task, string result)
			{
				this.task = task;
				this.result = result;
			}
		}
	}
}
