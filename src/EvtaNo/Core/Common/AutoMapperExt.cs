/*
 * Object mapping helpers built on AutoMapper. Each call builds a fresh MapperConfiguration for
 * only the source and destination types involved, creates a mapper and maps once, so nothing is
 * cached between calls. The helpers cover single objects, sequences, an existing destination
 * instance, data reader rows and conversion of an object to a dictionary. A null source returns
 * default, the destination unchanged, or null.
 */
using AutoMapper;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace EvtaNo.Core.Common
{
    public static class AutoMapperExt
    {
        /// <summary>
        /// 映射 目标
        /// </summary>
        /// <typeparam name="TDestination"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static TDestination MapTo<TDestination>(this object source)
        {
            if (source == null)
            {
                return default;
            }
            // The map is keyed on the runtime type of source rather than its compile-time type, so
            // a derived object maps its own members.
            var config = new MapperConfiguration(cfg => cfg.CreateMap(source.GetType(), typeof(TDestination)));

            var mapper = config.CreateMapper();
            return mapper.Map<TDestination>(source);
        }

        /// <summary>
        /// IEnumerable 映射 目标集合
        /// </summary>
        /// <param name="source"></param>
        /// <typeparam name="TDestination"></typeparam>
        /// <returns></returns>
        public static List<TDestination> MapToList<TDestination>(this IEnumerable source)
        {
            IMapper mapper = null;
            // The first element's runtime type defines the map for the whole sequence, and the
            // loop breaks at once, so later elements of a different type are still mapped as if
            // they had that type. An empty sequence leaves mapper null and yields an empty list.
            foreach (var first in source)
            {
                var config = new MapperConfiguration(cfg =>
                {
                    cfg.CreateMap(first.GetType(), typeof(TDestination));
                });
                mapper = config.CreateMapper();
                break;
            }
            if (mapper == null)
            {
                return new List<TDestination>();
            }
            return mapper.Map<List<TDestination>>(source);
        }

        /// <summary>
        /// 映射 目标集合
        /// </summary>
        /// <param name="source"></param>
        /// <typeparam name="TSource"></typeparam>
        /// <typeparam name="TDestination"></typeparam>
        /// <returns></returns>
        public static List<TDestination> MapToList<TSource, TDestination>(this IEnumerable<TSource> source)
        {
            // This map uses the static TSource, so members that exist only on derived runtime
            // types are ignored.
            var config = new MapperConfiguration(cfg => cfg.CreateMap(typeof(TSource), typeof(TDestination)));

            var mapper = config.CreateMapper();
            return mapper.Map<List<TDestination>>(source);
        }

        /// <summary>
        /// 映射 目标
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <typeparam name="TDestination"></typeparam>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        /// <returns></returns>
        public static TDestination MapTo<TSource, TDestination>(this TSource source, TDestination destination) where TSource : class where TDestination : class
        {
            if (source == null)
            {
                return destination;
            }

            var config = new MapperConfiguration(cfg => cfg.CreateMap(typeof(TSource), typeof(TDestination)));

            var mapper = config.CreateMapper();
            // Map(source, destination) fills the passed instance and returns it instead of
            // creating a new one.
            return mapper.Map(source, destination);
        }

        /// <summary>
        /// DataReader映射实体数据集
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static IEnumerable<T> DataReaderMapTo<T>(this IDataReader reader)
        {
            // Each row goes to AutoMapper as a dictionary of column name to value (DBNull as null).
            var mapper = new MapperConfiguration(cfg => { }).CreateMapper();
            var list = new List<T>();
            while (reader.Read())
            {
                // Column names become the dictionary keys, so they must match destination member
                // names for values to arrive; a result with duplicate column names makes
                // ToDictionary throw.
                var row = Enumerable.Range(0, reader.FieldCount).ToDictionary(reader.GetName, i => reader.IsDBNull(i) ? null : reader.GetValue(i));
                list.Add(mapper.Map<T>(row));
            }
            return list;
        }

        /// <summary>
        /// 对象转化为字典
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static Dictionary<string, object> MapToDic(this object source)
        {
            if (source == null)
            {
                return null;
            }
            var config = new MapperConfiguration(
               cfg =>
               cfg.CreateMap(source.GetType(), typeof(Dictionary<string, object>)).ConstructUsing(a => JsonHelper.DeserializeObject<Dictionary<string, object>>(JsonHelper.SerializeObject(source)))
               );

            var mapper = config.CreateMapper();
            return mapper.Map<Dictionary<string, object>>(source);
        }
    }
}
