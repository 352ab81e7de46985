/*
 * Tracks which park and alley a view shows. It starts from the player's current ones and moves
 * when an alley is chosen, either as an object or by its static id.
 */
using System.Linq;
using JaltaBex.Shared.Bl;
using UnityEngine;

public class ParkLocationViewer
{
    private Player _playerBl;
    
    private Park _currentPark;
    public Park currentPark => _currentPark;
    
    private Alley _currentAlley;
    public Alley currentAlley => _currentAlley;

    public ParkLocationViewer(Player playerBl)
    {
        _playerBl     = playerBl;
        _currentPark  = _playerBl.ParkManager.Current;
        _currentAlley = _currentPark.CurrentAlley;

        // A coming-soon alley is replaced by the first alley of the first park. With no parks, the
        // park becomes null while the coming-soon alley stays. A first park without alleys leaves
        // the alley null.
        if (_currentAlley.IsComingSoon)
        {
            _currentPark = _playerBl.ParkManager.Parks.FirstOrDefault();
            if (_currentPark != null)
            {
                _currentAlley = _currentPark.Alleys.FirstOrDefault();
            }
        }
    }

    public void ChangeToAlley (string alleyStaticId)
    {
        var alley = _playerBl.ParkManager.GetAlleyById(alleyStaticId);
        ChangeToAlley(alley);
    }

    public void ChangeToAlley(Alley alley)
    {
        _currentPark = alley.Park;
        _currentAlley = alley;
    }

    /// <summary>
    /// After this, the string overload of ChangeToAlley throws NullReferenceException because it
    /// reads the player.
    /// </summary>
    public void Dispose()
    {
        _playerBl = null;
    }
}
