/*
 * Holds per-database event state: the database name, a concurrent queue of pending EventoBO
 * records and a processing flag.
 */
using System.Collections.Concurrent;
using Domain.interfaces;

namespace Domain.Evento {
	public class EventoContext {
		public string DatabaseName { get; }
		public ConcurrentQueue<EventoBO> FilaDeEventos { get; } = new ConcurrentQueue<EventoBO>();
		public bool IsProcessando { get; set; } = false;

		public EventoContext(string databaseName) {
			this.DatabaseName = databaseName;
		}
	}
}
