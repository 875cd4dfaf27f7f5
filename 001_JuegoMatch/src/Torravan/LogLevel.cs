/*
 * Five log levels in rising order, DEBUG as zero and FATAL four.
 */
using UnityEngine;

namespace Torravan {
	public enum LogLevel {
		DEBUG,
		INFO,
		WARN,
		ERROR,
		FATAL
	}
}
