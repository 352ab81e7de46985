/*
 * MonoBehaviour whose Awake, Start and four transition handlers all have empty bodies.
 */
using DG.Tweening;
using UnityEngine;

public class ClanScreenController : MonoBehaviour
{
	private void Awake()
	{
	}

	private void Start()
	{
	}

	private void treeToClanStartHandler()
	{
	}

	private void treeToClanEndHandler()
	{
	}

	private void clanToTreeStartHandler()
	{
	}

	private void clanToTreeEndHandler()
	{
	}
}
