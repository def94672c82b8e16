/*
 * Collects byte arrays and joins them into one array in the order they were added. CombinedBytes
 * sizes its result from TotalLength and copies each stored chunk back to back.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
 

 


    namespace Layout{
    
    internal class ByteChunkBuffer
    {
      
     
        private List<Byte[]> chunks = new List<byte[]>();



        public ByteChunkBuffer()
        {
            

        }

        public void AddChunk(Byte[] chunk)
        {
            if (chunk != null)
            {

                if (chunk.Length > 0)
                {

                    // Storing a copy means later changes to the caller's array do not alter the
                    // buffered data; null and empty chunks are never stored.
                    Byte[] temp = new Byte[chunk.Length];

                    Buffer.BlockCopy(chunk, 0, temp, 0, chunk.Length);

                    chunks.Add(temp);

                }
            }

        }

        public int TotalLength
        {
            get
            {

                
                int d=000;
                foreach (Byte[] item in chunks)
                {
                    d += item.Length;
                }
                return d;
              

            }

        }
        public Byte[] CombinedBytes
        {
            get
            {
                Byte[] result = new Byte[TotalLength];

                int e = 0;
                //read all the  byte and copy them to one bytes  


                foreach (Byte[] chunk in chunks)
                {
                    Buffer.BlockCopy(chunk, 0,  result,e, chunk.Length);
                    // The offset advances by each chunk's length, so chunks of 3 and 2 bytes land
                    // at offsets 0 and 3.
                    e += chunk.Length;
                }



                return result;

            }

        }

    }

   
       

}
