/*
 * Keeps a single observer: attach replaces it and links it back, dettach clears it only on a
 * match, and notify swallows any exception.
 */
using System;
using UnityEngine;

public abstract class ObservableActivity : Activity, Observable {

	private Observer _observer;

	public virtual void attach(Observer observer){
		_observer = observer;
		_observer.setObservable(this);
	}
	
	public virtual void dettach(Observer observer){
		if(_observer != null && _observer.Equals(observer)){
			_observer = null;
		}
	}
	
	public virtual void notify(){
		try{
			_observer.update(this);
		}catch(Exception){}
	}
}
