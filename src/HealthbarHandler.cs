/*
 * Drives a UI Image's fill from a health ratio. Setting either TotalHealth or CurrentHealth
 * repaints right away, so fillAmount always shows current/total.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthbarHandler {
    private float _totalHealth;
    private float _currentHealth;
    
    public HealthbarHandler(Image _healthbar, float totalHealth) {
        HealthBar = _healthbar;
        _totalHealth = totalHealth;
        _currentHealth = totalHealth;
        RepaintHealthbar();
    }
    
    private Image HealthBar { get; set; }
    
    public float TotalHealth {
        get { return _totalHealth;}
        set {
            _totalHealth = value;
            RepaintHealthbar();
        }
    }
    
    public float CurrentHealth {
        get { return _currentHealth;}
        set {
            _currentHealth = value;
            RepaintHealthbar();
        }
    }
    
    private void RepaintHealthbar() {
        // For example, 30 of 120 gives 0.25. A zero total gives a non-finite float rather than
        // throwing.
        HealthBar.fillAmount = CurrentHealth/TotalHealth;
    }
}
